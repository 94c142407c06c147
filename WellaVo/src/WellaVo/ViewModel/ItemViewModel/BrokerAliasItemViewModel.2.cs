/*
 * Presents one broker alias entry as a bindable list item. It passes the alias, the pair and the
 * system flag through from the wrapped BrokerAliasItem, and builds a display string that adds
 * resource text for a fixed set of pair codes. ModifyCommand runs TestConnection on a background
 * task. TestConnection asks for a new alias in an input dialog, writes the answer back to the
 * shared model object through ThreadManager, and then raises a change notification for Alias.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using Bot.Resources;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.ViewModel.ItemViewModel
{
    public class BrokerAliasItemViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The model object is shared, not copied, so an alias written in TestConnection is visible
        /// to any other holder of the same BrokerAliasItem.
        /// </summary>
        private readonly BrokerAliasItem _brokerAliasItem;
        private readonly IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// Dialog context handed unchanged to ShowInputAsync; the dialog coordinator uses it to
        /// locate the view that hosts the input dialog.
        /// </summary>
        private readonly object _parent;
        private ICommand _modifyCommand = null;

        public BrokerAliasItemViewModel(BrokerAliasItem item, IDialogCoordinator dialogCoordinator, object parent)
        {
            _brokerAliasItem = item;
            _dialogCoordinator = dialogCoordinator;
            _parent = parent;
        }

        public string Alias => _brokerAliasItem.Alias;

        public string Pair => _brokerAliasItem.Pair;

        /// <summary>
        /// Of all the properties here, only Alias ever raises PropertyChanged, so a binding to
        /// PairString shows its value from the first read.
        /// </summary>
        public string PairString
        {
            get
            {
                string pairDescription = _brokerAliasItem.Pair;

                // Each listed code returns the pair, a space and the AssetItem entry stored under
                // that same code. For example, Pair "HK50" gives "HK50 " followed by the HK50
                // resource text. A new code needs its own case here and a matching AssetItem
                // entry.
                switch (pairDescription)
                {
                    case "GBP1":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["GBP1"]}";
                    case "YNK":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["YNK"]}";
                    case "JPY#":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["JPY#"]}";
                    case "GBP#":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["GBP#"]}";
                    case "EUR#":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["EUR#"]}";
                    case "AUD$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["AUD$"]}";
                    case "BAC$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["BAC$"]}";
                    case "CAD$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["CAD$"]}";
                    case "CCL$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["CCL$"]}";
                    case "CHF$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["CHF$"]}";
                    case "CNY$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["CNY$"]}";
                    case "XOM$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["XOM$"]}";
                    case "EUR$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["EUR$"]}";
                    case "GBP$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["GBP$"]}";
                    case "GER30":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["GER30"]}";
                    case "GER40":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["GER40"]}";
                    case "GOOGL":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["GOOGL"]}";
                    case "HK50":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["HK50"]}";
                    case "JPN225":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["JPN225"]}";
                    case "JPN225mu":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["JPN225mu"]}";
                    case "JPN225Z":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["JPN225Z"]}";
                    case "NKD":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["NKD"]}";
                    case "NKD#":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["NKD#"]}";
                    case "NK225m":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["NK225m"]}";
                    case "SGDm":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["SGDm"]}";
                    case "SGD#":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["SGD#"]}";
                    case "SGD$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["SGD$"]}";
                    case "NZD$":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["NZD$"]}";
                    case "JP225":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["JP225"]}";
                    case "JP225mu":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["JP225mu"]}";
                    case "TWOUSD":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["TWOUSD"]}";
                    case "STXE50":
                        return $"{_brokerAliasItem.Pair} {ResourceLocator.AssetItem["STXE50"]}";
                    // Any code not listed, including an empty string, is returned as is with no
                    // suffix.
                    default:
                        return _brokerAliasItem.Pair;
                }
            }
        }

        public bool GeneratedBySystem => _brokerAliasItem.GeneratedBySystem;

        public ICommand ModifyCommand
        {
            get
            {
                // The handler is created on the first read and cached, so every binding gets the
                // same instance. Task.Run keeps the awaited dialog off the calling thread.
                return _modifyCommand ??= new CommandHandler(() => Task.Run(TestConnection));
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invoke.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Despite its name, this method edits the alias. The dialog uses the display pair as its
        /// message and prefills the current Alias as the default text.
        /// </summary>
        async Task TestConnection()
        {
            try
            {
                var alias = await _dialogCoordinator.ShowInputAsync(_parent, UIResources.butModify, PairString,
                    new MetroDialogSettings()
                    {
                        DefaultText = Alias,
                        AffirmativeButtonText = UIResources.butOK,
                        NegativeButtonText = UIResources.lblCancel,
                    });

                // A null or empty answer leaves the alias unchanged, so cancelling the dialog and
                // clearing the text box have the same effect.
                if (string.IsNullOrEmpty(alias))
                {
                    return;
                }

                // The model write and the notification run together inside one ThreadManager call,
                // so bound views never see the new value without its change event.
                await ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    _brokerAliasItem.Alias = alias;
                    OnPropertyChanged(nameof(Alias));
                });
            }
            catch (Exception ex)
            {
                // The method runs inside Task.Run with nothing awaiting its result. Logging here
                // is the only place a dialog or update failure is recorded, and the alias stays as
                // it was.
                Log.Write(ex);
            }
        }
    }
}
