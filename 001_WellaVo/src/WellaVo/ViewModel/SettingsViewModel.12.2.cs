using WellaVo.Command;
using WellaVo.Command.Commands;
using WellaVo.Model;
using WellaVo.Model.Controller.SQL;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using MtApi;
using MtApi5;
using System;
using System.ComponentModel;
using System.Windows;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region [Autre parametre]
        /// <summary>
        /// Every flag in this region follows the same order: store the field, raise
        /// PropertyChanged, then call hv(). The getter already returns the new value when listeners
        /// react. No setter compares with the old value, so assigning an unchanged value still
        /// raises the notification and calls hv().
        /// </summary>
        public bool UseSmartPartialSmartSecure
        {
            get => apj;
            set
            {
                apj = value;
                OnPropertyChanged(nameof(UseSmartPartialSmartSecure));
                // hv() is called after the notification, so it runs once per assignment, including
                // repeated ones.
                hv();
            }
        }
        public bool UseSmartPendingOrders
        {
            get => apk;
            set
            {
                apk = value;
                OnPropertyChanged(nameof(UseSmartPendingOrders));
                hv();
            }
        }
        public bool UseSmartPips
        {
            get => apl;
            set
            {
                apl = value;
                OnPropertyChanged(nameof(UseSmartPips));
                hv();
            }
        }
        public bool UseSmartRiskyTrade
        {
            get => apm;
            set
            {
                apm = value;
                OnPropertyChanged(nameof(UseSmartRiskyTrade));
                hv();
            }
        }
        public bool UseSmartSecure
        {
            get => apn;
            set
            {
                apn = value;
                OnPropertyChanged(nameof(UseSmartSecure));
                hv();
            }
        }
        public bool UseSmartShift
        {
            get => apo;
            set
            {
                apo = value;
                OnPropertyChanged(nameof(UseSmartShift));
                hv();
            }
        }
        public bool UseSmartSL
        {
            get => app;
            set
            {
                app = value;
                OnPropertyChanged(nameof(UseSmartSL));
                hv();
            }
        }
        /// <summary>
        /// This flag uses the same store, notify and hv() order as the others, even though its name
        /// does not start with UseSmart.
        /// </summary>
        public bool SkipValidation
        {
            get => apq;
            set
            {
                apq = value;
                OnPropertyChanged(nameof(SkipValidation));
                hv();
            }
        }
        public bool UseSmartTpMultiple
        {
            get => apr;
            set
            {
                apr = value;
                OnPropertyChanged(nameof(UseSmartTpMultiple));
                hv();
            }
        }
        public bool UseSmartTpUnique
        {
            get => aps;
            set
            {
                aps = value;
                OnPropertyChanged(nameof(UseSmartTpUnique));
                hv();
            }
        }
        public bool UseSmartTrailingStop
        {
            get => apt;
            set
            {
                apt = value;
                OnPropertyChanged(nameof(UseSmartTrailingStop));
                hv();
            }
        }
        public bool UseStopTradingWithTarget
        {
            get => apu;
            set
            {
                apu = value;
                OnPropertyChanged(nameof(UseStopTradingWithTarget));
                hv();
            }
        }
        /// <summary>
        /// Unlike the other flags in this region, this setter also touches amb before notifying.
        /// </summary>
        public bool UseTradeRiskChannel
        {
            get => useTradeRiskChannel;
            set
            {
                useTradeRiskChannel = value;
                // Only switching on changes amb, to MainTradeRisk.Channel. Switching off leaves
                // amb at whatever it held, so turning this back off does not restore an earlier
                // value.
                if (value)
                {
                    amb = MainTradeRisk.Channel;
                }
                OnPropertyChanged(nameof(UseTradeRiskChannel));
                // hv() runs after amb is updated, so it already sees the channel choice that goes
                // with the new flag.
                hv();
            }
        }
        #endregion
    }
}
