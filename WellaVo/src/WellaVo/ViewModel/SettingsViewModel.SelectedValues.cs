/*
 * Exposes a set of user-editable settings as bindable properties on SettingsViewModel. Each
 * property keeps its value in a private field, announces the change through
 * INotifyPropertyChanged, and persists it at once through SaveCurrentSettings(). Most properties
 * are plain strings, one holds a WPF ComboBoxItem, and three are booleans. The three SendTP flags
 * also call UpdateWarningTp() on each assignment. Because every assignment saves, setting several
 * properties one after another from code runs SaveCurrentSettings() once per property.
 */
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

    /// <summary>
    /// Like the other string settings, the multiplier is kept exactly as typed. Nothing here
    /// converts it, so "1.5" and "abc" are both stored and saved.
    /// </summary>
    public string SelectedMartingaleMultiplier
    {
        get => selectedMartingaleMultiplier;
        set
        {
            selectedMartingaleMultiplier = value;
            OnPropertyChanged(nameof(SelectedMartingaleMultiplier));
            SaveCurrentSettings();
        }
    }

    public string SelectedMaximumMartingaleEntries
    {
        get => selectedMaximumMartingaleEntries;
        set
        {
            selectedMaximumMartingaleEntries = value;
            OnPropertyChanged(nameof(SelectedMaximumMartingaleEntries));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// The TP1, TP2 and TP3 closure values are independent strings. Changing them does not call
    /// UpdateWarningTp(); only the SendTP flags do.
    /// </summary>
    public string SelectedPartialClosureTP1
    {
        get => selectedPartialClosureTP1;
        set
        {
            selectedPartialClosureTP1 = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP1));
            SaveCurrentSettings();
        }
    }

    public string SelectedPartialClosureTP2
    {
        get => selectedPartialClosureTP2;
        set
        {
            selectedPartialClosureTP2 = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP2));
            SaveCurrentSettings();
        }
    }

    public string SelectedPartialClosureTP3
    {
        get => selectedPartialClosureTP3;
        set
        {
            selectedPartialClosureTP3 = value;
            OnPropertyChanged(nameof(SelectedPartialClosureTP3));
            SaveCurrentSettings();
        }
    }

    public string SelectedSmartCloseHalfPercentage
    {
        get => selectedSmartCloseHalfPercentage;
        set
        {
            selectedSmartCloseHalfPercentage = value;
            OnPropertyChanged(nameof(SelectedSmartCloseHalfPercentage));
            SaveCurrentSettings();
        }
    }

    public string SelectedPriceRangeSelection
    {
        get => selectedPriceRangeSelection;
        set
        {
            selectedPriceRangeSelection = value;
            OnPropertyChanged(nameof(SelectedPriceRangeSelection));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// Stores the ComboBoxItem object itself, not its text or index, in selectedComboBoxItem. A
    /// null selection is stored without any check before SaveCurrentSettings() runs.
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

    /// <summary>
    /// No comparison is made, so assigning the value SendTP1 already holds still reruns
    /// UpdateWarningTp() and saves.
    /// </summary>
    public bool SendTP1
    {
        get => sendTP1;
        set
        {
            sendTP1 = value;
            OnPropertyChanged(nameof(SendTP1));
            // UpdateWarningTp() runs before SaveCurrentSettings(), so SaveCurrentSettings() sees whatever UpdateWarningTp() has changed. The same order
            // applies to SendTP2 and SendTP3.
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public bool SendTP2
    {
        get => sendTP2;
        set
        {
            sendTP2 = value;
            OnPropertyChanged(nameof(SendTP2));
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public bool SendTP3
    {
        get => sendTP3;
        set
        {
            sendTP3 = value;
            OnPropertyChanged(nameof(SendTP3));
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// Slippage is also free text, so an empty string replaces the previous value and is saved.
    /// </summary>
    public string Slippage
    {
        get => slippage;
        set
        {
            slippage = value;
            OnPropertyChanged(nameof(Slippage));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// SmartEntry is a string rather than a bool like the SendTP flags. It gets no extra step
    /// between notification and saving.
    /// </summary>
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
