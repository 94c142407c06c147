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
    public ICommand TPSlOpenSettingCommand => ajs ?? (ajs = new CommandHandler(UIManager.ShowTpSlOpenSettingCommand));

    /// <summary>
    /// Visibility setters only raise change notifications; unlike the option setters they never
    /// call iz().
    /// </summary>
    public Visibility TPVisibility
    {
        get => ajt;
        set
        {
            ajt = value;
            OnPropertyChanged(nameof(TPVisibility));
        }
    }

    public Visibility TradeStopperVisibility
    {
        get => aju;
        set
        {
            aju = value;
            OnPropertyChanged(nameof(TradeStopperVisibility));
        }
    }

    public bool UniqueBreakEven
    {
        get => ajv;

        set
        {
            ajv = value;
            OnPropertyChanged(nameof(UniqueBreakEven));
            // There is no equality check, so assigning the current value still notifies and calls
            // iz().
            iz();
        }
    }

    public ICommand UnregisterLicenseCommand =>
        ajw ?? (ajw = new CommandHandler(aez));

    public Visibility UnregisterLicenseVisibility
    {
        get => ajx;
        set
        {
            ajx = value;
            OnPropertyChanged(nameof(UnregisterLicenseVisibility));
        }
    }

    public Visibility MyAccountVisibility
    {
        get => anj;
        set
        {
            anj = value;
            OnPropertyChanged(nameof(MyAccountVisibility));
        }
    }

    public bool UseCustomSchedule1
    {
        get => ajy;

        set
        {
            ajy = value;
            OnPropertyChanged(nameof(UseCustomSchedule1));
            iz();
        }
    }

    public string ExpirationDate
    {
        get => ank;

        set
        {
            ank = value;
            OnPropertyChanged(nameof(ExpirationDate));
            iz();
        }
    }

    public bool UseCustomSchedule2
    {
        get => ajz;

        set
        {
            ajz = value;
            OnPropertyChanged(nameof(UseCustomSchedule2));
            iz();
        }
    }

    public bool UseDuplicateTrade
    {
        get => aka;

        set
        {
            aka = value;
            OnPropertyChanged(nameof(UseDuplicateTrade));
            // aoa() runs before iz(), so iz() sees whatever aoa() changed.
            aoa();
            iz();
        }
    }

    public bool UseHighAfter
    {
        get => akb;

        set
        {
            akb = value;
            OnPropertyChanged(nameof(UseHighAfter));
            iz();
        }
    }

    public bool UseHighBefore
    {
        get => akc;

        set
        {
            akc = value;
            OnPropertyChanged(nameof(UseHighBefore));
            iz();
        }
    }

    public bool UseHighBeforeStopper
    {
        get => akd;

        set
        {
            akd = value;
            // aoe() runs only while afk is true, and before the change is announced.
            if (afk) aoe();
            OnPropertyChanged(nameof(UseHighBeforeStopper));
            iz();
        }
    }

    public bool UseHighImpact
    {
        get => ake;

        set
        {
            ake = value;
            // Turning impact off also clears its before, before-stopper and after options. Each of
            // those setters notifies and calls iz() itself, so one change runs iz() several times.
            // Turning impact on leaves them as they were.
            if (!value)
            {
                UseHighBefore = false;
                UseHighBeforeStopper = false;
                UseHighAfter = false;
            }
            OnPropertyChanged(nameof(UseHighImpact));
            iz();
        }
    }

    public bool UseLowAfter
    {
        get => akf;

        set
        {
            akf = value;
            OnPropertyChanged(nameof(UseLowAfter));
            iz();
        }
    }

    public bool UseLowBefore
    {
        get => akg;

        set
        {
            akg = value;
            OnPropertyChanged(nameof(UseLowBefore));
            iz();
        }
    }

    public bool UseLowBeforeStopper
    {
        get => akh;

        set
        {
            akh = value;
            // aoe() runs only while afk is true, and before the change is announced.
            if (afk) aoe();
            OnPropertyChanged(nameof(UseLowBeforeStopper));
            iz();
        }
    }

    public bool UseLowImpact
    {
        get => aki;

        set
        {
            aki = value;
            // Same cascade as the high-impact switch: clearing low impact clears its dependent
            // options.
            if (!value)
            {
                UseLowBefore = false;
                UseLowBeforeStopper = false;
                UseLowAfter = false;
            }
            OnPropertyChanged(nameof(UseLowImpact));
            iz();
        }
    }

    public bool UseMartingaleStrategy
    {
        get => akj;

        set
        {
            akj = value;
            OnPropertyChanged(nameof(UseMartingaleStrategy));
            iz();
        }
    }

    public bool UseMaximalTradeCount
    {
        get => akk;

        set
        {
            akk = value;
            OnPropertyChanged(nameof(UseMaximalTradeCount));
            iz();
        }
    }
}
