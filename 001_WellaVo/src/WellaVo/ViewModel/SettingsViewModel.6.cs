using WellaVo.Command;
using WellaVo.Model.Interface;
using WellaVo.Managers;
using WellaVo.Settings;
using MetatraderApi;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Computed on each read and needs both the legacy option and a live terminal connection.
        /// No setter here raises a change for it.
        /// </summary>
        public bool ShowLegacy => (SettingsManager.Options.LegacyEnabled && MetatraderIsConnected);

        public string MinSLSize
        {
            get { return this.ahz; }
            set
            {
                // Setters store the raw text without parsing or comparing, so assigning an
                // unchanged value still notifies and bumps the version.
                this.ahz = value;
                this.OnPropertyChanged("MinSLSize");
                this.IncrementVersion();
            }
        }

        public bool NotInsertComment
        {
            get { return this.aia; }
            set
            {
                this.aia = value;
                this.OnPropertyChanged("NotInsertComment");
                this.IncrementVersion();
            }
        }

        public bool OverridePrice
        {
            get { return this.aib; }
            set
            {
                this.aib = value;
                // OnOverridePriceDisabled runs only when switching off while the terminal is
                // connected. It runs before the change is announced, and setting false again calls
                // it again.
                if (!value && MetaTraderManager.IsConnected)
                {
                    this.OnOverridePriceDisabled();
                }
                this.OnPropertyChanged("OverridePrice");
                this.IncrementVersion();
            }
        }

        public string OverrideSLPipsValue
        {
            get { return this.aic; }
            set
            {
                this.aic = value;
                this.OnPropertyChanged("OverrideSLPipsValue");
                // Only the SL and TP setters call UpdateOverrideValues, while TP2 and TP3 changes
                // just notify and bump the version. The call comes after the notification, so
                // PropertyChanged subscribers see the new text first.
                this.UpdateOverrideValues();
                this.IncrementVersion();
            }
        }

        public string OverrideTPPipsValue
        {
            get { return this.aid; }
            set
            {
                this.aid = value;
                this.OnPropertyChanged("OverrideTPPipsValue");
                this.UpdateOverrideValues();
                this.IncrementVersion();
            }
        }

        public string OverrideTP2PipsValue
        {
            get { return this.aie; }
            set
            {
                this.aie = value;
                this.OnPropertyChanged("OverrideTP2PipsValue");
                this.IncrementVersion();
            }
        }

        public string OverrideTP3PipsValue
        {
            get { return this.aif; }
            set
            {
                this.aif = value;
                this.OnPropertyChanged("OverrideTP3PipsValue");
                this.IncrementVersion();
            }
        }

        /// <summary>
        /// The command is created on first read and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand PairSettingsCommand { get { return this.pairSettingsCommand ?? (this.pairSettingsCommand = new CommandHandler(() => UIManager.ShowEditPairWindowModal())); } }

        /// <summary>
        /// Expiry is held as three separate text fields for days, hours and minutes.
        /// </summary>
        public string PendingOrderExpirationDays
        {
            get { return this.aig; }
            set
            {
                this.aig = value;
                this.OnPropertyChanged("PendingOrderExpirationDays");
                this.IncrementVersion();
            }
        }

        public string PendingOrderExpirationHours
        {
            get { return this.aih; }
            set
            {
                this.aih = value;
                this.OnPropertyChanged("PendingOrderExpirationHours");
                this.IncrementVersion();
            }
        }

        public string PendingOrderExpirationMinuts
        {
            get { return this.aii; }
            set
            {
                this.aii = value;
                this.OnPropertyChanged("PendingOrderExpirationMinuts");
                this.IncrementVersion();
            }
        }

        public ICommand RecoverTradeCommand { get { return this.aij ?? (this.aij = new CommandHandler(() => UIManager.ShowRecoverTradeFromMessage())); } }

        public ICommand RemoveRunningTradesCommand { get { return this.ail ?? (this.ail = new CommandHandler(() => RemoveRunningTrades())); } }

        public bool ReplaceTP3ByLast
        {
            get { return this.aim; }
            set
            {
                this.aim = value;
                this.OnPropertyChanged("ReplaceTP3ByLast");
                this.IncrementVersion();
            }
        }

        public bool ReversePriceAction
        {
            get { return this.reversePriceAction; }
            set
            {
                this.reversePriceAction = value;
                this.OnPropertyChanged("ReversePriceAction");
                this.IncrementVersion();
            }
        }

        /// <summary>
        /// RiskPercentage and RiskPercentageLots are separate fields, and neither setter updates
        /// the other.
        /// </summary>
        public string RiskPercentage
        {
            get { return this.lx; }
            set
            {
                this.lx = value;
                this.OnPropertyChanged("RiskPercentage");
                this.IncrementVersion();
            }
        }

        public string RiskPercentageLots
        {
            get { return this.riskPercentageLots; }
            set
            {
                this.riskPercentageLots = value;
                this.OnPropertyChanged("RiskPercentageLots");
                this.IncrementVersion();
            }
        }
    }
}
