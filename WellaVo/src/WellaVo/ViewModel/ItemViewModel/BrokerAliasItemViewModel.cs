/*
 * Wraps a broker alias model item for display, exposing its alias, pair code and system-generated
 * flag as read-only bindable properties. PairString turns the pair code into a label that adds a
 * currency symbol. ModifyCommand opens an input dialog through the dialog coordinator on a
 * background task. It then writes a non-empty answer back to the model on the main thread and
 * raises PropertyChanged for Alias so bound views refresh.
 */
using Bot.Resources;
using WellaVo.Command;
using MahApps.Metro.Controls.Dialogs;
using WellaVo.Managers;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WellaVo.ViewModel.ItemViewModel
{
    public class BrokerAliasItemViewModel : INotifyPropertyChanged
    {
        readonly private Model.BrokerAliasItem _item;
        readonly IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// Passed as the context argument of ShowInputAsync; the coordinator uses it to find the
        /// view that hosts the dialog.
        /// </summary>
        readonly object _parent;

        public BrokerAliasItemViewModel(Model.BrokerAliasItem item, IDialogCoordinator dialogCoordinator, object parent)
        {
            _item = item;
            _dialogCoordinator = dialogCoordinator;
            _parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Alias and Pair read the model on every get, so bound views see a changed value only
        /// after PropertyChanged is raised.
        /// </summary>
        public string Alias => _item.Alias;

        public string Pair => _item.Pair;

        /// <summary>
        /// Example: Pair "13" gives "13 (EURUSD)". Codes "24" to "32" map to symbols with an m
        /// suffix. Any other value, including null, falls to default and is returned unchanged.
        /// </summary>
        public string PairString
        {
            get
            {
                switch (Pair)
                {
                    case "0":
                        return $"{Pair} (AUDCAD)";
                    case "1":
                        return $"{Pair} (AUDCHF)";
                    case "2":
                        return $"{Pair} (AUDJPY)";
                    case "3":
                        return $"{Pair} (AUDNZD)";
                    case "4":
                        return $"{Pair} (AUDUSD)";
                    case "5":
                        return $"{Pair} (CADCHF)";
                    case "6":
                        return $"{Pair} (CADJPY)";
                    case "7":
                        return $"{Pair} (CHFJPY)";
                    case "8":
                        return $"{Pair} (EURAUD)";
                    case "9":
                        return $"{Pair} (EURCAD)";
                    case "10":
                        return $"{Pair} (EURCHF)";
                    case "11":
                        return $"{Pair} (EURGBP)";
                    case "12":
                        return $"{Pair} (EURJPY)";
                    case "13":
                        return $"{Pair} (EURUSD)";
                    case "14":
                        return $"{Pair} (GBPAUD)";
                    case "15":
                        return $"{Pair} (GBPCAD)";
                    case "16":
                        return $"{Pair} (GBPCHF)";
                    case "17":
                        return $"{Pair} (GBPJPY)";
                    case "18":
                        return $"{Pair} (GBPNZD)";
                    case "19":
                        return $"{Pair} (GBPUSD)";
                    case "20":
                        return $"{Pair} (NZDUSD)";
                    case "21":
                        return $"{Pair} (USDCAD)";
                    case "22":
                        return $"{Pair} (USDCHF)";
                    case "23":
                        return $"{Pair} (USDJPY)";
                    case "24":
                        return $"{Pair} (AUDCADm)";
                    case "25":
                        return $"{Pair} (EURCHFm)";
                    case "26":
                        return $"{Pair} (EURCADm)";
                    case "27":
                        return $"{Pair} (EURJPYm)";
                    case "28":
                        return $"{Pair} (GBPAUDm)";
                    case "29":
                        return $"{Pair} (GBPJPYm)";
                    case "30":
                        return $"{Pair} (GBPNZDm)";
                    case "31":
                        return $"{Pair} (NZDUSDm)";
                    case "32":
                        return $"{Pair} (USDCHFm)";
                    default:
                        return Pair;
                }
            }
        }

        public bool GeneratedBySystem => _item.GeneratedBySystem;

        private ICommand _modifyCommand;

        public ICommand ModifyCommand
        {
            // Created on first get and cached in the field, so every later get returns the same
            // command instance.
            get { return _modifyCommand ??= new CommandHandler(() => this.OnRtChangeAlias()); }
        }

        private void OnRtChangeAlias()
        {
            // Task.Run moves the dialog await off the calling thread; the task is not awaited, so
            // the command returns at once.
            System.Threading.Tasks.Task.Run(async () =>
            {
                string result = await _dialogCoordinator.ShowInputAsync(_parent, $"{UIResources.butModify}", $"{PairString}", new MetroDialogSettings() { DefaultText = Alias, AffirmativeButtonText = UIResources.butOK, NegativeButtonText = UIResources.lblCancel });
                // A cancelled dialog or an empty entry leaves the alias unchanged, so this path
                // can never clear it.
                if (!string.IsNullOrEmpty(result))
                {
                    // The model write and the notification are sent to the main thread because
                    // code after the await runs on a thread-pool thread, while bound views react
                    // to PropertyChanged.
                    await ThreadManager.InvokeOnMainThreadAsync(() =>
                    {
                        _item.Alias = result;
                        // Only Alias is notified; PairString depends on Pair, which this class
                        // never changes.
                        this.OnPropertyChanged(nameof(this.Alias));
                    });
                };
            });
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local keeps a handler removed between the null check and
            // the call from causing a null invocation.
            PropertyChangedEventHandler tmp = PropertyChanged;
            if (tmp is null)
            {
                return;
            }

            tmp(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
