using System;
using WellaVo.Model;
using WellaVo.Command;
using System.ComponentModel;
using System.Windows;
using WellaVo.ViewModel.Windows;
using WellaVo.Managers;
using WellaVo.Settings;
using WellaVo.View.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using WellaVo.Enums.MT4;
using MetatraderApi.ResponseModel.Error;
using WellaVo.Model.JsonModel;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// Represents the Settings window viewmodel
    /// </summary>
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Properties
        /// <summary>
        /// Use low risk the stopper before the news
        /// </summary>
        public bool UseLowBeforeStopper
        {
            get
            {
                return aom;
            }

            set
            {
                aom = value;

                // With aka set, arc() runs after the field is written and before the change is
                // raised, so it sees the new value; it also runs when the value is cleared by
                // UseLowImpact.
                if (aka)
                {
                    arc();
                }

                OnPropertyChanged(nameof(UseLowBeforeStopper));

                hv();
            }
        }
        /// <summary>
        /// Use low impact risk
        /// </summary>
        public bool UseLowImpact
        {
            get
            {
                return aon;
            }
            set
            {
                aon = value;

                // Switching low impact off clears its three sub-options through their setters, so
                // each raises its own change and runs hv() as well; switching it on leaves them
                // untouched.
                if (UseLowImpact == false)
                {
                    UseLowBefore = false;

                    UseLowBeforeStopper = false;

                    UseLowAfter = false;
                }

                OnPropertyChanged(nameof(UseLowImpact));

                hv();
            }
        }
        /// <summary>
        /// Use martingale strategy
        /// </summary>
        public bool UseMartingaleStrategy
        {
            get
            {
                return aoo;
            }
            set
            {
                aoo = value;

                OnPropertyChanged(nameof(UseMartingaleStrategy));

                hv();
            }
        }
        /// <summary>
        /// Use maximal trade count in queue
        /// </summary>
        public bool UseMaximalTradeCount
        {
            get
            {
                return aop;
            }
            set
            {
                aop = value;

                OnPropertyChanged(nameof(UseMaximalTradeCount));

                hv();
            }
        }
        /// <summary>
        /// Visibility of the Telverex elements
        /// </summary>
        public Visibility TelverexNotVisible
        {
            // Always collapsed; there is no setter and no change is ever raised for it.
            get
            {
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Use maximal sl size 
        /// </summary>
        public bool UseMaxSLSize
        {
            get
            {
                return aoq;
            }
            set
            {
                aoq = value;

                OnPropertyChanged(nameof(UseMaxSLSize));

                hv();
            }
        }
        /// <summary>
        /// Use medium risk after the news
        /// </summary>
        public bool UseMediumAfter
        {
            get
            {
                return aor;
            }
            set
            {
                aor = value;

                OnPropertyChanged(nameof(UseMediumAfter));

                hv();
            }
        }
        /// <summary>
        /// Use medium risk before the news
        /// </summary>
        public bool UseMediumBefore
        {
            get
            {
                return aos;
            }
            set
            {
                aos = value;

                OnPropertyChanged(nameof(UseMediumBefore));

                hv();
            }
        }
        /// <summary>
        /// Use medium risk the stopper before the news
        /// </summary>
        public bool UseMediumBeforeStopper
        {
            get
            {
                return aot;
            }
            set
            {
                aot = value;

                // Runs arc() the same way as UseLowBeforeStopper, including when UseMediumImpact
                // clears this option.
                if (aka)
                {
                    arc();
                }

                OnPropertyChanged(nameof(UseMediumBeforeStopper));

                hv();
            }
        }
        /// <summary>
        /// Use medium and high Impact
        /// </summary>
        public bool UseMediumImpact
        {
            get
            {
                return aou;
            }
            set
            {
                aou = value;

                // Same cascade as UseLowImpact: turning medium impact off clears before,
                // before-stopper and after through their setters, so hv() runs once per sub-option
                // plus once here.
                if (UseMediumImpact == false)
                {
                    UseMediumBefore = false;

                    UseMediumBeforeStopper = false;

                    UseMediumAfter = false;
                }

                OnPropertyChanged(nameof(UseMediumImpact));

                hv();
            }
        }
        /// <summary>
        /// Use minimal sl size
        /// </summary>
        public bool UseMinSLSize
        {
            get
            {
                return aov;
            }
            set
            {
                aov = value;

                OnPropertyChanged(nameof(UseMinSLSize));

                hv();
            }
        }
        /// <summary>
        /// Use the one clicking mode, its EULA has to be accepted
        /// </summary>
        public bool UseOneClickingMode
        {
            get
            {
                return aow;
            }
            set
            {
                bool onPrem;

                aow = value;

                // Raised before the EULA prompt, so the UI shows the mode as on while the dialog
                // is open; a refusal later reverts it.
                OnPropertyChanged(nameof(UseOneClickingMode));

                // Only asks when turning the mode on, with aka set, and the stored EULA is not
                // both accepted and asked; otherwise it falls through to hv() below like the other
                // setters.
                if (value && aka && (!SettingsManager.Options.EULAOneClickingMode.Accepted || !SettingsManager.Options.EULAOneClickingMode.Asked))
                {
                    onPrem = UIManager.ShowOneClickingModeEULA();

                    if (onPrem)
                    {
                        SettingsManager.Options.EULAOneClickingMode.Accepted = true;

                        SettingsManager.Options.EULAOneClickingMode.Asked = true;

                        SettingsManager.SaveSettings();

                        hv();
                    }
                    else
                    {
                        // Asked is stored as true even on refusal, but Accepted stays false, so
                        // the condition above still holds and the prompt shows again on the next
                        // switch-on.
                        SettingsManager.Options.EULAOneClickingMode.Accepted = false;

                        SettingsManager.Options.EULAOneClickingMode.Asked = true;

                        SettingsManager.SaveSettings();

                        // Re-enters this setter with false, which skips the prompt branch, raises
                        // the change again and runs hv(), so no separate hv() call is needed here.
                        UseOneClickingMode = false;
                    }

                    // Returns so hv() is not run a second time after either branch.
                    return;
                }

                hv();
            }
        }
        #endregion
    }
}
