/*
 * Bindable trade settings: the minimum stop-loss size, price and pip overrides, pending-order
 * expiry, risk amounts and flags, plus three commands. Each setter stores its backing field,
 * raises PropertyChanged with the property's own name, and then calls SaveCurrentSettings, so
 * every edit is persisted at once rather than on close. Setters don't compare the old and new
 * values, so assigning the same value again still notifies and saves. Commands are built on first
 * read and cached.
 */
using WellaVo.Command;
using WellaVo.Model.Interface;
using WellaVo.Managers;
using WellaVo.Settings;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Worked out on every read: true only when the legacy option is on and
        /// MetatraderIsConnected is true. No setter in this code raises PropertyChanged for
        /// ShowLegacy, so a change in either input is not announced from here.
        /// </summary>
        public bool ShowLegacy => (SettingsManager.Options.LegacyEnabled && MetatraderIsConnected);

        /// <summary>
        /// The size is kept as raw text with no parsing or checks, so empty or non-numeric input is
        /// stored and saved unchanged.
        /// </summary>
        public string MinSLSize
        {
            get { return this.minSLSize; }
            set
            {
                this.minSLSize = value;
                this.OnPropertyChanged("MinSLSize");
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// This flag follows the same store, notify, save order as the other setters, with no side
        /// effects.
        /// </summary>
        public bool NotInsertComment
        {
            get { return this.notInsertComment; }
            set
            {
                this.notInsertComment = value;
                this.OnPropertyChanged("NotInsertComment");
                this.SaveCurrentSettings();
            }
        }

        public bool OverridePrice
        {
            get { return this.overridePrice; }
            set
            {
                this.overridePrice = value;
                // LoadInitialBalance runs only when switching off while the terminal is
                // connected. It runs before the change is announced, and setting false again calls
                // it again.
                if (!value && MetaTraderManager.IsConnected)
                {
                    LoadInitialBalance();
                }
                // The notification and the save come after LoadInitialBalance, so if that call
                // throws, the field has already changed but the change is neither announced nor
                // saved.
                this.OnPropertyChanged("OverridePrice");
                this.SaveCurrentSettings();
            }
        }

        public string OverrideSLPipsValue
        {
            get { return this.overrideSLPipsValue; }
            set
            {
                this.overrideSLPipsValue = value;
                this.OnPropertyChanged("OverrideSLPipsValue");
                // The SL and TP setters save once more after the notification, while TP2 and TP3 changes
                // just notify and save. The call comes after the notification, so
                // PropertyChanged subscribers see the new text first.
                this.SaveCurrentSettings();
                this.SaveCurrentSettings();
            }
        }

        public string OverrideTPPipsValue
        {
            get { return this.overrideTPPipsValue; }
            set
            {
                this.overrideTPPipsValue = value;
                this.OnPropertyChanged("OverrideTPPipsValue");
                this.SaveCurrentSettings();
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// TP2 and TP3 pip values are free text, like the SL and TP values. Nothing here checks
        /// them against each other or against TP.
        /// </summary>
        public string OverrideTP2PipsValue
        {
            get { return this.overrideTP2PipsValue; }
            set
            {
                this.overrideTP2PipsValue = value;
                this.OnPropertyChanged("OverrideTP2PipsValue");
                this.SaveCurrentSettings();
            }
        }

        public string OverrideTP3PipsValue
        {
            get { return this.overrideTP3PipsValue; }
            set
            {
                this.overrideTP3PipsValue = value;
                this.OnPropertyChanged("OverrideTP3PipsValue");
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// The handler is created once and kept in pairSettingsCommand, so every binding shares one
        /// instance. Running it calls UIManager.ShowEditPairWindowModal.
        /// </summary>
        public ICommand PairSettingsCommand { get { return this.pairSettingsCommand ?? (this.pairSettingsCommand = new CommandHandler(() => UIManager.ShowEditPairWindowModal())); } }

        /// <summary>
        /// Days, hours and minutes are separate strings, each saved when it is set. Editing all
        /// three causes three saves, and this code never combines them into a single duration.
        /// </summary>
        public string PendingOrderExpirationDays
        {
            get { return this.pendingOrderExpirationDays; }
            set
            {
                this.pendingOrderExpirationDays = value;
                this.OnPropertyChanged("PendingOrderExpirationDays");
                this.SaveCurrentSettings();
            }
        }

        public string PendingOrderExpirationHours
        {
            get { return this.pendingOrderExpirationHours; }
            set
            {
                this.pendingOrderExpirationHours = value;
                this.OnPropertyChanged("PendingOrderExpirationHours");
                this.SaveCurrentSettings();
            }
        }

        public string PendingOrderExpirationMinuts
        {
            get { return this.pendingOrderExpirationMinuts; }
            set
            {
                this.pendingOrderExpirationMinuts = value;
                this.OnPropertyChanged("PendingOrderExpirationMinuts");
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Created lazily and cached like the other commands. Running it calls
        /// UIManager.ShowRecoverTradeFromMessage.
        /// </summary>
        public ICommand RecoverTradeCommand { get { return this.recoverTradeCommand ?? (this.recoverTradeCommand = new CommandHandler(() => UIManager.ShowRecoverTradeFromMessage())); } }

        /// <summary>
        /// Running this calls ClearRunningTrades directly, with no confirmation step in this code.
        /// </summary>
        public ICommand RemoveRunningTradesCommand { get { return this.removeRunningTradesCommand ?? (this.removeRunningTradesCommand = new CommandHandler(() => ClearRunningTrades())); } }

        /// <summary>
        /// The new value is persisted immediately. Nothing else is updated when it changes.
        /// </summary>
        public bool ReplaceTP3ByLast
        {
            get { return this.replaceTP3ByLast; }
            set
            {
                this.replaceTP3ByLast = value;
                this.OnPropertyChanged("ReplaceTP3ByLast");
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// This flag is stored, announced and saved without changing any other setting.
        /// </summary>
        public bool ReversePriceAction
        {
            get { return this.reversePriceAction; }
            set
            {
                this.reversePriceAction = value;
                this.OnPropertyChanged("ReversePriceAction");
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// RiskPercentage and RiskPercentageLots are independent strings. Neither setter clears or
        /// recalculates the other, so both can hold values at the same time.
        /// </summary>
        public string RiskPercentage
        {
            get { return this.riskPercentage; }
            set
            {
                this.riskPercentage = value;
                this.OnPropertyChanged("RiskPercentage");
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Like RiskPercentage, this value is saved as typed, with no parsing or range check.
        /// </summary>
        public string RiskPercentageLots
        {
            get { return this.riskPercentageLots; }
            set
            {
                this.riskPercentageLots = value;
                this.OnPropertyChanged("RiskPercentageLots");
                this.SaveCurrentSettings();
            }
        }
    }
}
