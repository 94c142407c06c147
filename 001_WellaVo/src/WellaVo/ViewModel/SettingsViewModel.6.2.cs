using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Annotations;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;
using System.Windows;
using System.Security.Principal;
using WellaVo.Model.Interface;
using WellaVo.WPF;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Properties

        /// <summary>
        /// Expiry is kept as three separate strings, days, hours and minutes, as entered. Nothing
        /// here parses or range-checks them, so blank or non-numeric text is stored and saved
        /// unchanged.
        /// </summary>
        public string PendingOrderExpirationDays
        {
            get => amn;
            set
            {
                // Every setter assigns the field, raises the change notice, then saves. Saving
                // after the assignment means the new value is the one written out.
                amn = value;
                OnPropertyChanged(nameof(PendingOrderExpirationDays));
                // Each keystroke or toggle bound to these setters triggers a full save, so edits
                // persist without an explicit save step.
                SaveSettings();
            }
        }

        public string PendingOrderExpirationHours
        {
            get => amo;
            set
            {
                amo = value;
                OnPropertyChanged(nameof(PendingOrderExpirationHours));
                SaveSettings();
            }
        }

        public string PendingOrderExpirationMinuts
        {
            get => amp;
            set
            {
                amp = value;
                OnPropertyChanged(nameof(PendingOrderExpirationMinuts));
                SaveSettings();
            }
        }

        public ICommand RecoverTradeCommand
        {
            // The handler is created on first access and reused afterwards, so a binding always
            // gets the same command instance.
            get => amq ?? (amq = new CommandHandler(UIManager.ShowRecoverTradeFromMessage));
        }

        public ICommand RefreshTelegramAccountCommand
        {
            get
            {
                // Lazy creation keeps one command per view model; a second get returns the cached
                // handler rather than a new one.
                if (amr == null)
                {
                    amr = new CommandHandler(RefreshTelegramAccount);
                }
                return amr;
            }
        }

        public ICommand RemoveRunningTradesCommand
        {
            get 
            { 
                if (ams == null)
                {
                    ams = new CommandHandler(ShowRemoveRunningTrades);
                }
                return ams;
            }
        }

        /// <summary>
        /// The setter saves even when the value equals the current one, because no equality check
        /// comes before the write.
        /// </summary>
        public bool ReplaceTP3ByLast
        {
            get => amt;
            set
            {
                amt = value;
                OnPropertyChanged(nameof(ReplaceTP3ByLast));
                SaveSettings();
            }
        }

        public bool ReversePriceAction
        {
            get => reversePriceAction;
            set
            {
                reversePriceAction = value;
                OnPropertyChanged(nameof(ReversePriceAction));
                SaveSettings();
            }
        }

        /// <summary>
        /// Risk percentages are stored as text; any conversion to a number happens outside this
        /// class, so invalid input reaches the saved settings.
        /// </summary>
        public string RiskPercentage
        {
            get => kv;
            set
            {
                kv = value;
                OnPropertyChanged(nameof(RiskPercentage));
                SaveSettings();
            }
        }

        public string RiskPercentageLots
        {
            get => riskPercentageLots;
            set
            {
                riskPercentageLots = value;
                OnPropertyChanged(nameof(RiskPercentageLots));
                SaveSettings();
            }
        }

        public string RiskyTradePercentageRisk
        {
            get => riskyTradePercentageRisk;
            set
            {
                riskyTradePercentageRisk = value;
                OnPropertyChanged(nameof(RiskyTradePercentageRisk));
                SaveSettings();
            }
        }

        /// <summary>
        /// The martingale multiplier and entry limit are kept as selected strings and saved on
        /// every change, the same as the other settings.
        /// </summary>
        public string SelectedMartingaleMultiplier
        {
            get => amu;
            set
            {
                amu = value;
                OnPropertyChanged(nameof(SelectedMartingaleMultiplier));
                SaveSettings();
            }
        }

        public string SelectedMaximumMartingaleEntries
        {
            get => amv;
            set
            {
                amv = value;
                OnPropertyChanged(nameof(SelectedMaximumMartingaleEntries));
                SaveSettings();
            }
        }

        public string SelectedPartialClosureTP1
        {
            get => amw;
            set
            {
                amw = value;
                OnPropertyChanged(nameof(SelectedPartialClosureTP1));
                SaveSettings();
            }
        }

        public string SelectedPartialClosureTP2
        {
            get => amx;
            set
            {
                amx = value;
                OnPropertyChanged(nameof(SelectedPartialClosureTP2));
                SaveSettings();
            }
        }

        public string SelectedPartialClosureTP3
        {
            get => amy;
            set
            {
                amy = value;
                OnPropertyChanged(nameof(SelectedPartialClosureTP3));
                SaveSettings();
            }
        }

        #endregion Properties
    }
}
