/*
 * Keeps trading-mode switches and a lot amount as bindable settings. Each setter writes the
 * backing field that its getter returns, raises PropertyChanged with the property's own name, and
 * calls SaveCurrentSettings, so every assignment, from a binding or from code, is saved at once.
 * The setters use two orders for those last two calls, and that order decides whether listeners
 * run before or after the save. No setter checks or changes the incoming value.
 */
using System;
using System.ComponentModel;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// No equality check in any of these setters: assigning the current value still raises
        /// PropertyChanged and runs SaveCurrentSettings.
        /// </summary>
        public bool NoBotMode
        {
            get
            {
                // Getters only read the field. A PropertyChanged handler that reads NoBotMode back
                // therefore gets the value just assigned, even though SaveCurrentSettings has not
                // run yet.
                return this.noBotMode;
            }
            set
            {
                this.noBotMode = value;
                // The notification fires before DeInit, so listeners react to the new value first.
                // If SaveCurrentSettings throws, the field and the interface already hold the new value.
                this.OnPropertyChanged("NoBotMode");
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// The lot amount is kept as a string. It is not parsed, trimmed or checked here, so null,
        /// an empty string or any text is stored and passed on to SaveCurrentSettings as given.
        /// </summary>
        public string MontanteLots
        {
            get
            {
                return this.montanteLots;
            }
            set
            {
                this.montanteLots = value;
                this.OnPropertyChanged("MontanteLots");
                // Each assignment saves. If a binding writes on every keystroke, typing 0.25 calls
                // SaveCurrentSettings four times, with "0", "0.", "0.2" and "0.25".
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// The Forex, Indices, Gold and Crypto flags are separate fields. Setting one never changes
        /// the others here, so any combination can be stored, including all four false.
        /// </summary>
        public bool PassionTradingForex
        {
            get
            {
                return this.passionTradingForex;
            }
            set
            {
                this.passionTradingForex = value;
                // These setters notify first and then save, like NoBotMode.
                this.OnPropertyChanged("PassionTradingForex");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingIndices
        {
            get
            {
                return this.passionTradingIndices;
            }
            set
            {
                this.passionTradingIndices = value;
                this.OnPropertyChanged("PassionTradingIndices");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingGold
        {
            get
            {
                return this.passionTradingGold;
            }
            set
            {
                this.passionTradingGold = value;
                this.OnPropertyChanged("PassionTradingGold");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingCrypto
        {
            get
            {
                return this.passionTradingCrypto;
            }
            set
            {
                this.passionTradingCrypto = value;
                this.OnPropertyChanged("PassionTradingCrypto");
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// PassionTradingMontante is a flag of its own. Changing it does not touch MontanteLots, so
        /// the lot text stays stored while the flag is false.
        /// </summary>
        public bool PassionTradingMontante
        {
            get
            {
                return this.passionTradingMontante;
            }
            set
            {
                this.passionTradingMontante = value;
                // SaveCurrentSettings runs before the notification here, unlike NoBotMode, so listeners see the
                // change only after SaveCurrentSettings returns. If SaveCurrentSettings throws, the field keeps the new
                // value but no PropertyChanged is raised.
                SaveCurrentSettings();
                this.OnPropertyChanged("PassionTradingMontante");
            }
        }

        public bool AllowModifySL
        {
            get
            {
                return this.allowModifySL;
            }
            set
            {
                this.allowModifySL = value;
                // The order is the same as PassionTradingMontante: SaveCurrentSettings first, then the
                // notification.
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowModifySL");
            }
        }

        /// <summary>
        /// This setter saves first and then notifies, the same order as PassionTradingMontante.
        /// </summary>
        public bool EnforceMinimumLotSize
        {
            get
            {
                return this.enforceMinimumLotSize;
            }
            set
            {
                this.enforceMinimumLotSize = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("EnforceMinimumLotSize");
            }
        }

        /// <summary>
        /// AllowModifyTP and AllowModifySL are separate flags with the same save-first order.
        /// Changing one leaves the other unchanged.
        /// </summary>
        public bool AllowModifyTP
        {
            get
            {
                return this.allowModifyTP;
            }
            set
            {
                this.allowModifyTP = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowModifyTP");
            }
        }

        public bool AllowSmartEdit
        {
            get
            {
                return this.allowSmartEdit;
            }
            set
            {
                this.allowSmartEdit = value;
                // If SaveCurrentSettings throws here, the field keeps the new value but bound
                // views are never told, so the view can show a stale value.
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowSmartEdit");
            }
        }

        /// <summary>
        /// The schedule flag and the weekday flag are separate fields. Both can be true at once,
        /// and nothing here makes them exclusive.
        /// </summary>
        public bool AllowTradingBySchedule
        {
            get
            {
                return this.allowTradingBySchedule;
            }
            set
            {
                this.allowTradingBySchedule = value;
                // The order is the same as NoBotMode: the notification first, then SaveCurrentSettings.
                this.OnPropertyChanged("AllowTradingBySchedule");
                SaveCurrentSettings();
            }
        }

        public bool AllowTradingByWeekDay
        {
            get
            {
                return this.allowTradingByWeekDay;
            }
            set
            {
                this.allowTradingByWeekDay = value;
                this.OnPropertyChanged("AllowTradingByWeekDay");
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// The save-first order is used again here. A listener on AllowTradingFuture runs only
        /// after SaveCurrentSettings has returned.
        /// </summary>
        public bool AllowTradingFuture
        {
            get
            {
                return this.allowTradingFuture;
            }
            set
            {
                this.allowTradingFuture = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowTradingFuture");
            }
        }
    }
}
