using System;
using System.ComponentModel;
using System.Windows.Controls;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel;

public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
{
    /// <summary>
    /// Every setter here follows one order: store the field, raise PropertyChanged, then call iz().
    /// The field is written first, so bound readers and iz() both see the new value.
    /// </summary>
    public string RiskyTradePercentageRisk
    {
        get => riskyTradePercentageRisk;
        // There is no equality check and no parsing. Assigning the same text again, or text that
        // is empty or not numeric, still raises the notification and runs iz().
        set
        {
            riskyTradePercentageRisk = value;
            OnPropertyChanged(nameof(RiskyTradePercentageRisk));
            iz();
        }
    }

    public string SelectedMartingaleMultiplier
    {
        get => ain;
        set
        {
            ain = value;
            OnPropertyChanged(nameof(SelectedMartingaleMultiplier));
            iz();
        }
    }

    public string SelectedMaximumMartingaleEntries
    {
        get => aio;
        set
        {
            aio = value;
            OnPropertyChanged(nameof(SelectedMaximumMartingaleEntries));
            iz();
        }
    }

    public string SelectedPartialClosureTP1
    {
        get => aip;
        set
        {
            aip = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP1));
            iz();
        }
    }

    public string SelectedPartialClosureTP2
    {
        get => aiq;
        set
        {
            aiq = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP2));
            iz();
        }
    }

    public string SelectedPartialClosureTP3
    {
        get => air;
        set
        {
            air = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP3));
            iz();
        }
    }

    public string SelectedSmartCloseHalfPercentage
    {
        get => ais;
        set
        {
            ais = value;
            OnPropertyChanged(nameof(SelectedSmartCloseHalfPercentage));
            iz();
        }
    }

    public string SelectedPriceRangeSelection
    {
        get => ait;
        set
        {
            ait = value;
            OnPropertyChanged(nameof(SelectedPriceRangeSelection));
            iz();
        }
    }

    /// <summary>
    /// This holds the ComboBoxItem instance itself rather than a value taken from it. The binding
    /// must supply an item of that type.
    /// </summary>
    public ComboBoxItem SelectedTargetDateType
    {
        get => aiu;
        set
        {
            aiu = value;
            OnPropertyChanged(nameof(SelectedTargetDateType));
            iz();
        }
    }

    public bool SendTP1
    {
        get => aiv;
        set
        {
            aiv = value;
            OnPropertyChanged(nameof(SendTP1));
            // aoa() runs before iz(), so iz() sees whatever aoa() has changed. The same order
            // applies to SendTP2 and SendTP3.
            aoa();
            iz();
        }
    }

    public bool SendTP2
    {
        get => aiw;
        set
        {
            aiw = value;
            OnPropertyChanged(nameof(SendTP2));
            aoa();
            iz();
        }
    }

    public bool SendTP3
    {
        get => aix;
        set
        {
            aix = value;
            OnPropertyChanged(nameof(SendTP3));
            aoa();
            iz();
        }
    }

    public string Slippage
    {
        get => aiy;
        set
        {
            aiy = value;
            OnPropertyChanged(nameof(Slippage));
            iz();
        }
    }

    public string SmartEntry
    {
        get => smartEntry;
        set
        {
            smartEntry = value;
            OnPropertyChanged(nameof(SmartEntry));
            iz();
        }
    }
}
