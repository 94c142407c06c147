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
    /// The command is created on first access and the same instance is reused afterwards.
    /// </summary>
    public ICommand TPSlOpenSettingCommand => command22 ?? (command22 = new CommandHandler(UIManager.ShowTpSlOpenSettingCommand));

    /// <summary>
    /// Visibility setters only raise change notifications; unlike the option setters they never
    /// call SaveCurrentSettings().
    /// </summary>
    public Visibility TPVisibility
    {
        get => visibility05;
        set
        {
            visibility05 = value;
            OnPropertyChanged(nameof(TPVisibility));
        }
    }

    public Visibility TradeStopperVisibility
    {
        get => visibility06;
        set
        {
            visibility06 = value;
            OnPropertyChanged(nameof(TradeStopperVisibility));
        }
    }

    public bool UniqueBreakEven
    {
        get => flag27;

        set
        {
            flag27 = value;
            OnPropertyChanged(nameof(UniqueBreakEven));
            // There is no equality check, so assigning the current value still notifies and calls
            // SaveCurrentSettings().
            SaveCurrentSettings();
        }
    }

    public ICommand UnregisterLicenseCommand =>
        command23 ?? (command23 = new CommandHandler(() => UnregisterLicense()));

    public Visibility UnregisterLicenseVisibility
    {
        get => visibility07;
        set
        {
            visibility07 = value;
            OnPropertyChanged(nameof(UnregisterLicenseVisibility));
        }
    }

    public Visibility MyAccountVisibility
    {
        get => visibility09;
        set
        {
            visibility09 = value;
            OnPropertyChanged(nameof(MyAccountVisibility));
        }
    }

    public bool UseCustomSchedule1
    {
        get => flag28;

        set
        {
            flag28 = value;
            OnPropertyChanged(nameof(UseCustomSchedule1));
            SaveCurrentSettings();
        }
    }

    public string ExpirationDate
    {
        get => text44;

        set
        {
            text44 = value;
            OnPropertyChanged(nameof(ExpirationDate));
            SaveCurrentSettings();
        }
    }

    public bool UseCustomSchedule2
    {
        get => flag29;

        set
        {
            flag29 = value;
            OnPropertyChanged(nameof(UseCustomSchedule2));
            SaveCurrentSettings();
        }
    }

    public bool UseDuplicateTrade
    {
        get => flag30;

        set
        {
            flag30 = value;
            OnPropertyChanged(nameof(UseDuplicateTrade));
            // UpdateWarningTp() runs before SaveCurrentSettings(), so SaveCurrentSettings() sees whatever UpdateWarningTp() changed.
            UpdateWarningTp();
            SaveCurrentSettings();
        }
    }

    public bool UseHighAfter
    {
        get => flag31;

        set
        {
            flag31 = value;
            OnPropertyChanged(nameof(UseHighAfter));
            SaveCurrentSettings();
        }
    }

    public bool UseHighBefore
    {
        get => flag32;

        set
        {
            flag32 = value;
            OnPropertyChanged(nameof(UseHighBefore));
            SaveCurrentSettings();
        }
    }

    public bool UseHighBeforeStopper
    {
        get => flag33;

        set
        {
            flag33 = value;
            // UpdateTradeStopperVisibility() runs only while isInitialized is true, and before the change is announced.
            if (isInitialized) UpdateTradeStopperVisibility();
            OnPropertyChanged(nameof(UseHighBeforeStopper));
            SaveCurrentSettings();
        }
    }

    public bool UseHighImpact
    {
        get => flag34;

        set
        {
            flag34 = value;
            // Turning impact off also clears its before, before-stopper and after options. Each of
            // those setters notifies and calls SaveCurrentSettings() itself, so one change runs SaveCurrentSettings() several times.
            // Turning impact on leaves them as they were.
            if (!value)
            {
                UseHighBefore = false;
                UseHighBeforeStopper = false;
                UseHighAfter = false;
            }
            OnPropertyChanged(nameof(UseHighImpact));
            SaveCurrentSettings();
        }
    }

    public bool UseLowAfter
    {
        get => flag35;

        set
        {
            flag35 = value;
            OnPropertyChanged(nameof(UseLowAfter));
            SaveCurrentSettings();
        }
    }

    public bool UseLowBefore
    {
        get => flag36;

        set
        {
            flag36 = value;
            OnPropertyChanged(nameof(UseLowBefore));
            SaveCurrentSettings();
        }
    }

    public bool UseLowBeforeStopper
    {
        get => flag37;

        set
        {
            flag37 = value;
            // UpdateTradeStopperVisibility() runs only while isInitialized is true, and before the change is announced.
            if (isInitialized) UpdateTradeStopperVisibility();
            OnPropertyChanged(nameof(UseLowBeforeStopper));
            SaveCurrentSettings();
        }
    }

    public bool UseLowImpact
    {
        get => flag38;

        set
        {
            flag38 = value;
            // Same cascade as the high-impact switch: clearing low impact clears its dependent
            // options.
            if (!value)
            {
                UseLowBefore = false;
                UseLowBeforeStopper = false;
                UseLowAfter = false;
            }
            OnPropertyChanged(nameof(UseLowImpact));
            SaveCurrentSettings();
        }
    }

    public bool UseMartingaleStrategy
    {
        get => flag39;

        set
        {
            flag39 = value;
            OnPropertyChanged(nameof(UseMartingaleStrategy));
            SaveCurrentSettings();
        }
    }

    public bool UseMaximalTradeCount
    {
        get => flag40;

        set
        {
            flag40 = value;
            OnPropertyChanged(nameof(UseMaximalTradeCount));
            SaveCurrentSettings();
        }
    }
}
