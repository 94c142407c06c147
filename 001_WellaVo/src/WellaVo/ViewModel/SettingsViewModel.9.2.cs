using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    /* Description:
     * Databinding for the settings-view
     * 
     * Elements:
     * INotifyPropertyChange: Gives the logic to detect a change of a property
     * IDisposeable: Used to clean up objects related to this view
     * IPremium: Holds information if the premium feature is off or on
     */
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {

        #region public variables
        /// <summary>
        /// This bool is used to set whether the bot removes stopLoss after every 
        /// partial close. Useful to save money on commssions (Only for funded
        /// accounts)
        /// </summary>
        public bool UniqueBreakEven
        {
            // Like the other setters, this one has no equality check. Assigning the current value
            // still raises PropertyChanged and calls hv().
            get => aoa;
            set
            {
                aoa = value;
                OnPropertyChanged(nameof(UniqueBreakEven));
                hv();
            }
        }

        /// <summary>
        /// The command is created on first access and then reused. ??= keeps the same instance for
        /// the life of the view model.
        /// </summary>
        public ICommand UnregisterLicenseCommand => aob ??=
            new CommandHandler(ajl);

        /// <summary>
        /// Unlike the option setters, this setter and MyAccountVisibility do not call hv().
        /// Visibility changes only notify the view.
        /// </summary>
        public Visibility UnregisterLicenseVisibility
        {
            get => aoc;
            set
            {
                aoc = value;
                OnPropertyChanged(nameof(UnregisterLicenseVisibility));
            }
        }

        /// <summary>
        /// If user is having a premium account he will be able to use
        /// the "my account" button to get the informations of his
        /// subscriptions
        /// </summary>
        public Visibility MyAccountVisibility
        {
            get => aqi;
            set
            {
                aqi = value;
                OnPropertyChanged(nameof(MyAccountVisibility));
            }
        }

        /// <summary>
        /// This boolean sets whether the users own custom schedule1 is enabled
        /// </summary>
        public bool UseCustomSchedule1
        {
            get => aod;
            set
            {
                aod = value;
                OnPropertyChanged(nameof(UseCustomSchedule1)); 
                hv();
            }
        }

        /// <summary>
        /// This property is used to get the expiration date of the telegram
        /// account to show it to the users
        /// </summary>
        public string ExpirationDate
        {
            get => aqj;
            set
            {
                // This value is stored as a string and is not parsed here. Its setter still calls
                // hv() like the option toggles.
                aqj = value;
                OnPropertyChanged(nameof(ExpirationDate)); 
                hv();
            }
        }

        /// <summary>
        /// This boolean sets whether the users own custom schedule2 is enabled
        /// </summary>
        public bool UseCustomSchedule2
        {
            get => aoe;
            set
            {
                aoe = value;
                OnPropertyChanged(nameof(UseCustomSchedule2)); 
                hv();
            }
        }

        /// <summary>
        /// Sets whether duplicate trades should be opened by the bot when
        /// a signal is processed
        /// </summary>
        public bool UseDuplicateTrade
        {
            get => aof;
            set
            {
                aof = value;
                OnPropertyChanged(nameof(UseDuplicateTrade));
                // aqy() runs after listeners have seen the new value and before hv().
                aqy();
                hv();
            }
        }

        /// <summary>
        /// This boolean sets whether the public news schedule for high impact 
        /// news should be used after the news event
        /// </summary>
        public bool UseHighAfter
        {
            get => aog;

            set
            {
                aog = value;
                OnPropertyChanged(nameof(UseHighAfter));
                hv();
            }
        }

        /// <summary>
        /// This boolean sets whether the public news schedule for high impact 
        /// news should be used before the news event
        /// </summary>
        public bool UseHighBefore
        {
            get => aoh;
            set
            {
                aoh = value;
                OnPropertyChanged(nameof(UseHighBefore));
                hv();
            }
        }

        /// <summary>
        /// This boolean sets whether the public news schedule for high impact 
        /// news should be blocked before the news event depending on instrument
        /// </summary>
        public bool UseHighBeforeStopper
        {
            get => aoi;
            set
            {
                aoi = value;
                // arc() runs only when aka is true. It runs before the change notification, so
                // listeners observe any state arc() changes.
                if (aka)
                {
                    arc();
                }
                OnPropertyChanged(nameof(UseHighBeforeStopper));
                hv();
            }
        }

        /// <summary>
        /// This boolean sets whether the public news schedule for high impact 
        /// news should be used
        /// </summary>
        public bool UseHighImpact
        {
            get => aoj;
            set
            {
                aoj = value;

                // Both branches overwrite the three sub-options, so toggling this resets any
                // individual choices the user made for them; turning it on always enables all
                // three.
                if (value == false)
                {
                    // Each assignment goes through the public setter, so each raises its own
                    // change notification and calls hv(). One toggle here therefore calls hv()
                    // four times.
                    UseHighAfter = false;
                    UseHighBefore = false;
                    UseHighBeforeStopper = false;
                }
                else
                {
                    UseHighAfter = true;
                    UseHighBefore = true;
                    UseHighBeforeStopper = true;
                }

                hv();
                // This notification is raised only after the three sub-options have changed, so
                // listeners on UseHighImpact already see the updated sub-option values.
                OnPropertyChanged(nameof(UseHighImpact));
            }
        }

        public bool UseLowAfter
        {
            get => aok;
            set
            {
                aok = value;
                OnPropertyChanged(nameof(UseLowAfter));
                hv();
            }
        }

        public bool UseLowBefore
        {
            get => aol;
            set
            {
                aol = value;
                OnPropertyChanged(nameof(UseLowBefore));
                hv();
            }
        }

        #endregion
    }
}
