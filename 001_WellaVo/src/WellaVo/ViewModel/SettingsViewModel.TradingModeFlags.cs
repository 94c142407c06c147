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
                return this.flag82;
            }
            set
            {
                this.flag82 = value;
                // The notification fires before DeInit, so listeners react to the new value first.
                // If SaveCurrentSettings throws, the field and the interface already hold the new value.
                this.OnPropertyChanged("NoBotMode");
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Stored as given. Null or non-numeric text is accepted here without parsing.
        /// </summary>
        public string MontanteLots
        {
            get
            {
                return this.text43;
            }
            set
            {
                this.text43 = value;
                this.OnPropertyChanged("MontanteLots");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingForex
        {
            get
            {
                return this.flag83;
            }
            set
            {
                this.flag83 = value;
                this.OnPropertyChanged("PassionTradingForex");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingIndices
        {
            get
            {
                return this.flag84;
            }
            set
            {
                this.flag84 = value;
                this.OnPropertyChanged("PassionTradingIndices");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingGold
        {
            get
            {
                return this.flag85;
            }
            set
            {
                this.flag85 = value;
                this.OnPropertyChanged("PassionTradingGold");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingCrypto
        {
            get
            {
                return this.flag86;
            }
            set
            {
                this.flag86 = value;
                this.OnPropertyChanged("PassionTradingCrypto");
                SaveCurrentSettings();
            }
        }

        public bool PassionTradingMontante
        {
            get
            {
                return this.flag87;
            }
            set
            {
                this.flag87 = value;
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
                return this.flag01;
            }
            set
            {
                this.flag01 = value;
                // The order is the same as PassionTradingMontante: SaveCurrentSettings first, then the
                // notification.
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowModifySL");
            }
        }

        public bool EnforceMinimumLotSize
        {
            get
            {
                return this.flag88;
            }
            set
            {
                this.flag88 = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("EnforceMinimumLotSize");
            }
        }

        public bool AllowModifyTP
        {
            get
            {
                return this.flag02;
            }
            set
            {
                this.flag02 = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowModifyTP");
            }
        }

        public bool AllowSmartEdit
        {
            get
            {
                return this.flag03;
            }
            set
            {
                this.flag03 = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowSmartEdit");
            }
        }

        public bool AllowTradingBySchedule
        {
            get
            {
                return this.flag04;
            }
            set
            {
                this.flag04 = value;
                // The order is the same as NoBotMode: the notification first, then SaveCurrentSettings.
                this.OnPropertyChanged("AllowTradingBySchedule");
                SaveCurrentSettings();
            }
        }

        public bool AllowTradingByWeekDay
        {
            get
            {
                return this.flag05;
            }
            set
            {
                this.flag05 = value;
                this.OnPropertyChanged("AllowTradingByWeekDay");
                SaveCurrentSettings();
            }
        }

        public bool AllowTradingFuture
        {
            get
            {
                return this.flag06;
            }
            set
            {
                this.flag06 = value;
                SaveCurrentSettings();
                this.OnPropertyChanged("AllowTradingFuture");
            }
        }
    }
}
