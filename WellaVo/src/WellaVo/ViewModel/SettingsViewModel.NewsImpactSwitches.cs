/*
 * Exposes the settings view model's news-impact switches, trade options, visibility flags and two
 * commands as bindable properties. Option setters store the new value, raise PropertyChanged and
 * then persist everything through SaveCurrentSettings(). Turning an impact level off resets its
 * before, before-stopper and after options through their own setters. The stopper setters also
 * refresh trade-stopper visibility once isInitialized is set. Both commands are built on first
 * read and cached in their backing fields.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel;

public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
{
    /// <summary>
    /// The ?? assignment creates the CommandHandler only on the first read. Later reads return the
    /// same instance, which wraps UIManager.ShowTpSlOpenSettingCommand.
    /// </summary>
    public ICommand TPSlOpenSettingCommand => tpSlOpenSettingCommand ?? (tpSlOpenSettingCommand = new CommandHandler(UIManager.ShowTpSlOpenSettingCommand));

    /// <summary>
    /// Visibility setters only raise change notifications; unlike the option setters they never
    /// call SaveCurrentSettings().
    /// </summary>
    public Visibility TPVisibility
    {
        get => tpVisibility;
        set
        {
            tpVisibility = value;
            OnPropertyChanged(nameof(TPVisibility));
        }
    }

    public Visibility TradeStopperVisibility
    {
        get => tradeStopperVisibility;
        set
        {
            tradeStopperVisibility = value;
            OnPropertyChanged(nameof(TradeStopperVisibility));
        }
    }

    public bool UniqueBreakEven
    {
        get => uniqueBreakEven;

        set
        {
            uniqueBreakEven = value;
            OnPropertyChanged(nameof(UniqueBreakEven));
            // There is no equality check, so assigning the current value still notifies and calls
            // SaveCurrentSettings().
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// The command is cached after the first read. Its lambda calls UnregisterLicense() again on
    /// every execution.
    /// </summary>
    public ICommand UnregisterLicenseCommand =>
        unregisterLicenseCommand ?? (unregisterLicenseCommand = new CommandHandler(() => UnregisterLicense()));

    public Visibility UnregisterLicenseVisibility
    {
        get => unregisterLicenseVisibility;
        set
        {
            unregisterLicenseVisibility = value;
            OnPropertyChanged(nameof(UnregisterLicenseVisibility));
        }
    }

    public Visibility MyAccountVisibility
    {
        get => myAccountVisibility;
        set
        {
            myAccountVisibility = value;
            OnPropertyChanged(nameof(MyAccountVisibility));
        }
    }

    /// <summary>
    /// The two custom-schedule flags are independent; setting one never changes the other.
    /// </summary>
    public bool UseCustomSchedule1
    {
        get => useCustomSchedule1;

        set
        {
            useCustomSchedule1 = value;
            OnPropertyChanged(nameof(UseCustomSchedule1));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// The string is stored and saved as given, with no parsing or validation, so null or an empty
    /// string is persisted as well.
    /// </summary>
    public string ExpirationDate
    {
        get => expirationDate;

        set
        {
            expirationDate = value;
            OnPropertyChanged(nameof(ExpirationDate));
            SaveCurrentSettings();
        }
    }

    public bool UseCustomSchedule2
    {
        get => useCustomSchedule2;

        set
        {
            useCustomSchedule2 = value;
            OnPropertyChanged(nameof(UseCustomSchedule2));
            SaveCurrentSettings();
        }
    }

    public bool UseDuplicateTrade
    {
        get => useDuplicateTrade;

        set
        {
            useDuplicateTrade = value;
            OnPropertyChanged(nameof(UseDuplicateTrade));
            // UpdateWarningTp() runs before SaveCurrentSettings(), so SaveCurrentSettings() sees whatever UpdateWarningTp() changed.
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public bool UseHighAfter
    {
        get => useHighAfter;

        set
        {
            useHighAfter = value;
            OnPropertyChanged(nameof(UseHighAfter));
            SaveCurrentSettings();
        }
    }

    public bool UseHighBefore
    {
        get => useHighBefore;

        set
        {
            useHighBefore = value;
            OnPropertyChanged(nameof(UseHighBefore));
            SaveCurrentSettings();
        }
    }

    public bool UseHighBeforeStopper
    {
        get => useHighBeforeStopper;

        set
        {
            useHighBeforeStopper = value;
            // UpdateTradeStopperVisibility() runs only while isInitialized is true, and before the change is announced.
            if (isInitialized) UpdateTradeStopperVisibility();
            // The value is announced only after UpdateTradeStopperVisibility() has run, so
            // listeners see the visibility already updated.
            OnPropertyChanged(nameof(UseHighBeforeStopper));
            SaveCurrentSettings();
        }
    }

    public bool UseHighImpact
    {
        get => useHighImpact;

        set
        {
            useHighImpact = value;
            // Turning impact off also clears its before, before-stopper and after options. Each of
            // those setters notifies and calls SaveCurrentSettings() itself, so one change runs SaveCurrentSettings() several times.
            // Turning impact on leaves them as they were.
            if (!value)
            {
                UseHighBefore = false;
                // Setting this to false goes through its setter, which may also call
                // UpdateTradeStopperVisibility() when isInitialized is true.
                UseHighBeforeStopper = false;
                UseHighAfter = false;
            }
            // The sub-options are reset and announced before UseHighImpact itself, so listeners
            // hear about them first.
            OnPropertyChanged(nameof(UseHighImpact));
            SaveCurrentSettings();
        }
    }

    public bool UseLowAfter
    {
        get => useLowAfter;

        set
        {
            useLowAfter = value;
            OnPropertyChanged(nameof(UseLowAfter));
            SaveCurrentSettings();
        }
    }

    public bool UseLowBefore
    {
        get => useLowBefore;

        set
        {
            useLowBefore = value;
            OnPropertyChanged(nameof(UseLowBefore));
            SaveCurrentSettings();
        }
    }

    public bool UseLowBeforeStopper
    {
        get => useLowBeforeStopper;

        set
        {
            useLowBeforeStopper = value;
            // UpdateTradeStopperVisibility() runs only while isInitialized is true, and before the change is announced.
            if (isInitialized) UpdateTradeStopperVisibility();
            OnPropertyChanged(nameof(UseLowBeforeStopper));
            SaveCurrentSettings();
        }
    }

    public bool UseLowImpact
    {
        get => useLowImpact;

        set
        {
            useLowImpact = value;
            // Low impact follows the same pattern as high impact. For example, switching it off
            // runs SaveCurrentSettings() four times: once in each of the three sub-setters and
            // once below.
            if (!value)
            {
                UseLowBefore = false;
                // Like UseHighBeforeStopper, this setter may refresh trade-stopper visibility
                // during the reset.
                UseLowBeforeStopper = false;
                UseLowAfter = false;
            }
            OnPropertyChanged(nameof(UseLowImpact));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// This is a plain persisted toggle; it does not touch any other option.
    /// </summary>
    public bool UseMartingaleStrategy
    {
        get => useMartingaleStrategy;

        set
        {
            useMartingaleStrategy = value;
            OnPropertyChanged(nameof(UseMartingaleStrategy));
            SaveCurrentSettings();
        }
    }

    /// <summary>
    /// This is also a plain persisted toggle with no side effects on other settings.
    /// </summary>
    public bool UseMaximalTradeCount
    {
        get => useMaximalTradeCount;

        set
        {
            useMaximalTradeCount = value;
            OnPropertyChanged(nameof(UseMaximalTradeCount));
            SaveCurrentSettings();
        }
    }
}
