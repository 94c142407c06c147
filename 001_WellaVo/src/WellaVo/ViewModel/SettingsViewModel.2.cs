using System;
using System.ComponentModel;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// No equality check in any of these setters: assigning the current value still raises
        /// PropertyChanged and runs DeInit.
        /// </summary>
        public bool NoBotMode
        {
            get
            {
                return this.amc;
            }
            set
            {
                this.amc = value;
                // The notification fires before DeInit, so listeners react to the new value first.
                // If DeInit throws, the field and the interface already hold the new value.
                this.OnPropertyChanged("NoBotMode");
                DeInit();
            }
        }

        /// <summary>
        /// Stored as given. Null or non-numeric text is accepted here without parsing.
        /// </summary>
        public string MontanteLots
        {
            get
            {
                return this.amd;
            }
            set
            {
                this.amd = value;
                this.OnPropertyChanged("MontanteLots");
                DeInit();
            }
        }

        public bool PassionTradingForex
        {
            get
            {
                return this.ame;
            }
            set
            {
                this.ame = value;
                this.OnPropertyChanged("PassionTradingForex");
                DeInit();
            }
        }

        public bool PassionTradingIndices
        {
            get
            {
                return this.amf;
            }
            set
            {
                this.amf = value;
                this.OnPropertyChanged("PassionTradingIndices");
                DeInit();
            }
        }

        public bool PassionTradingGold
        {
            get
            {
                return this.amg;
            }
            set
            {
                this.amg = value;
                this.OnPropertyChanged("PassionTradingGold");
                DeInit();
            }
        }

        public bool PassionTradingCrypto
        {
            get
            {
                return this.amh;
            }
            set
            {
                this.amh = value;
                this.OnPropertyChanged("PassionTradingCrypto");
                DeInit();
            }
        }

        public bool PassionTradingMontante
        {
            get
            {
                return this.ami;
            }
            set
            {
                this.ami = value;
                // DeInit runs before the notification here, unlike NoBotMode, so listeners see the
                // change only after DeInit returns. If DeInit throws, the field keeps the new
                // value but no PropertyChanged is raised.
                DeInit();
                this.OnPropertyChanged("PassionTradingMontante");
            }
        }

        public bool AllowModifySL
        {
            get
            {
                return this.afr;
            }
            set
            {
                this.afr = value;
                // The order is the same as PassionTradingMontante: DeInit first, then the
                // notification.
                DeInit();
                this.OnPropertyChanged("AllowModifySL");
            }
        }

        public bool EnforceMinimumLotSize
        {
            get
            {
                return this.amj;
            }
            set
            {
                this.amj = value;
                DeInit();
                this.OnPropertyChanged("EnforceMinimumLotSize");
            }
        }

        public bool AllowModifyTP
        {
            get
            {
                return this.afs;
            }
            set
            {
                this.afs = value;
                DeInit();
                this.OnPropertyChanged("AllowModifyTP");
            }
        }

        public bool AllowSmartEdit
        {
            get
            {
                return this.aft;
            }
            set
            {
                this.aft = value;
                DeInit();
                this.OnPropertyChanged("AllowSmartEdit");
            }
        }

        public bool AllowTradingBySchedule
        {
            get
            {
                return this.afu;
            }
            set
            {
                this.afu = value;
                // The order is the same as NoBotMode: the notification first, then DeInit.
                this.OnPropertyChanged("AllowTradingBySchedule");
                DeInit();
            }
        }

        public bool AllowTradingByWeekDay
        {
            get
            {
                return this.afv;
            }
            set
            {
                this.afv = value;
                this.OnPropertyChanged("AllowTradingByWeekDay");
                DeInit();
            }
        }

        public bool AllowTradingFuture
        {
            get
            {
                return this.afw;
            }
            set
            {
                this.afw = value;
                DeInit();
                this.OnPropertyChanged("AllowTradingFuture");
            }
        }
    }
}
