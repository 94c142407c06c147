using System;
using System.ComponentModel;
using System.Windows.Controls;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel;

public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
{
    /// <summary>
    /// Every setter here follows one order: store the field, raise PropertyChanged, then call SaveCurrentSettings().
    /// The field is written first, so bound readers and SaveCurrentSettings() both see the new value.
    /// </summary>
    public string RiskyTradePercentageRisk
    {
        get => riskyTradePercentageRisk;
        // There is no equality check and no parsing. Assigning the same text again, or text that
        // is empty or not numeric, still raises the notification and runs SaveCurrentSettings().
        set
        {
            riskyTradePercentageRisk = value;
            OnPropertyChanged(nameof(RiskyTradePercentageRisk));
            SaveCurrentSettings();
        }
    }

    public string SelectedMartingaleMultiplier
    {
        get => text27;
        set
        {
            text27 = value;
            OnPropertyChanged(nameof(SelectedMartingaleMultiplier));
            SaveCurrentSettings();
        }
    }

    public string SelectedMaximumMartingaleEntries
    {
        get => text28;
        set
        {
            text28 = value;
            OnPropertyChanged(nameof(SelectedMaximumMartingaleEntries));
            SaveCurrentSettings();
        }
    }

    public string SelectedPartialClosureTP1
    {
        get => text29;
        set
        {
            text29 = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP1));
            SaveCurrentSettings();
        }
    }

    public string SelectedPartialClosureTP2
    {
        get => text30;
        set
        {
            text30 = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP2));
            SaveCurrentSettings();
        }
    }

    public string SelectedPartialClosureTP3
    {
        get => text31;
        set
        {
            text31 = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP3));
            SaveCurrentSettings();
        }
    }

    public string SelectedSmartCloseHalfPercentage
    {
        get => text32;
        set
        {
            text32 = value;
            OnPropertyChanged(nameof(SelectedSmartCloseHalfPercentage));
            SaveCurrentSettings();
        }
    }

    public string SelectedPriceRangeSelection
    {
        get => text33;
        set
        {
            text33 = value;
            OnPropertyChanged(nameof(SelectedPriceRangeSelection));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// This holds the ComboBoxItem instance itself rather than a value taken from it. The binding
    /// must supply an item of that type.
    /// </summary>
    public ComboBoxItem SelectedTargetDateType
    {
        get => selectedComboBoxItem;
        set
        {
            selectedComboBoxItem = value;
            OnPropertyChanged(nameof(SelectedTargetDateType));
            SaveCurrentSettings();
        }
    }

    public bool SendTP1
    {
        get => flag17;
        set
        {
            flag17 = value;
            OnPropertyChanged(nameof(SendTP1));
            // UpdateWarningTp() runs before SaveCurrentSettings(), so SaveCurrentSettings() sees whatever UpdateWarningTp() has changed. The same order
            // applies to SendTP2 and SendTP3.
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public bool SendTP2
    {
        get => flag18;
        set
        {
            flag18 = value;
            OnPropertyChanged(nameof(SendTP2));
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public bool SendTP3
    {
        get => flag19;
        set
        {
            flag19 = value;
            OnPropertyChanged(nameof(SendTP3));
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public string Slippage
    {
        get => text34;
        set
        {
            text34 = value;
            OnPropertyChanged(nameof(Slippage));
            SaveCurrentSettings();
        }
    }

    public string SmartEntry
    {
        get => smartEntry;
        set
        {
            smartEntry = value;
            OnPropertyChanged(nameof(SmartEntry));
            SaveCurrentSettings();
        }
    }
}
