/*
 * Backs a window for editing per-symbol trading settings. The user enters lot sizes per asset
 * class and pushes them onto every pair, can reset each pair to the broker's minimum lot, and then
 * saves. ApplyLotCommand and ResetToMinLotCommand change the PairModelViewModel items in
 * PairModelList. SaveCommand turns that list into PairModel records stored in
 * SettingsManager.Options and then raises OnCloseWindows. Lot sizes are kept as strings
 * throughout.
 */
using MahApps.Metro;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using RestClientIxtario;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MetatraderApi;

namespace WellaVo.ViewModel
{
    public class EditPairModelViewModel : INotifyPropertyChanged
    {
        #region Fields

        #region BackingFields

        private string _commodities;
        private string _crypto;
        private string _forex;
        private ObservableCollection<PairModelViewModel> _pairModelList;
        private string _index;

        #endregion

        #region PrivateFields

        private ICommand _applyLotCommand;
        private ICommand _resetToMinLotCommand;
        private ICommand _saveCommand;

        #endregion

        #endregion

        #region Events

        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Commands

        /// <summary>
        /// The checks are not exclusive, so a symbol matching several classes ends with the lots of
        /// the last match, in the order forex, index, commodities, crypto. A symbol matching none
        /// keeps its current Lots.
        /// </summary>
        public ICommand ApplyLotCommand => _applyLotCommand ?? (_applyLotCommand = new CommandHandler(() =>
        {
            foreach (var item in PairModelList)
            {
                if (SymbolsManager.IsForex(item.Symbol))
                    item.Lots = ForexLots;
                if (SymbolsManager.IsIndice(item.Symbol))
                    item.Lots = IndexLots;
                if (SymbolsManager.IsCommodities(item.Symbol))
                    item.Lots = CommoditiesLots;
                if (SymbolsManager.IsCrypto(item.Symbol))
                    item.Lots = CryptoLots;
            }
        }));

        public ICommand ResetToMinLotCommand => _resetToMinLotCommand ?? (_resetToMinLotCommand = new CommandHandler(() =>
        {
            // This runs off the UI thread because each broker query blocks on .Result. Every Lots
            // write is sent back through InvokeOnMainThread because the items are bound to the
            // view.
            Task.Run(new Action(() =>
            {
                foreach (var item in this.PairModelList)
                {
                    PairModelViewModel item1 = item;
                    // With no terminal connection, each pair gets 0.01 without querying the
                    // broker.
                    if (!MetatraderApi.MetaTraderManager.IsConnected)
                        ThreadManager.InvokeOnMainThread(() => item1.Lots = "0.01");
                    else
                    {
                        var result = WellaVo.Managers.MetaTraderManager.Execute(() =>
                        {
                            // The broker may list a pair under an alias from BrokerPairAliasList.
                            // With no alias entry, the symbol itself is queried.
                            var aliasItem = SettingsManager.Options.BrokerPairAliasList.FirstOrDefault(a => a.Pair == item1.Symbol);
                            string alias = aliasItem?.Alias ?? item1.Symbol;
                            // InvariantCulture keeps '.' as the decimal separator, so 0.01 stays
                            // "0.01" under a comma-decimal culture.
                            return MetatraderApi.MetaTraderManager.GetMinLot(alias).ToString(CultureInfo.InvariantCulture);
                        }, true).Result;
                        // If the call fails or the minimum comes back as NaN, the pair falls back
                        // to 0.01.
                        ThreadManager.InvokeOnMainThread((Action)(() => item1.Lots = result.Success && result.Result != "NaN" ? result.Result : "0.01"));
                    }
                }
            }));
        }));

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new CommandHandler(() =>
        {
            // A switched-on IsOn is stored as Sell and off as Buy. ToArray saves a snapshot, so
            // later edits to the list do not reach the settings until the next save.
            SettingsManager.Options.PairModelList = PairModelList.Select(a => new PairModel(a.Symbol, a.Description, a.Enabled, a.GetLots,
                a.AllowUniqueActionType,
                a.IsOn ? ActionType.Sell : ActionType.Buy, a.GetTpOpen, a.GetSlOpen, a.TpSlOpenSet)).ToArray();
            // The flag is cleared before SaveSettings writes, so the automatic min-lot reset
            // happens only until the first save.
            SettingsManager.Options.ShouldSetMinLots = false;
            SettingsManager.SaveSettings();
            // The window is told to close only after SaveSettings returns.
            OnCloseWindows?.Invoke();
        }));

        #endregion

        #region Properties

        /// <summary>
        /// This is recomputed on every read and raises no change notification.
        /// </summary>
        public bool IsRiskPerPairEnabled => SettingsManager.Options.TradeRisk == TradeRisk.Fixed;

        /// <summary>
        /// Setting this changes no pair by itself. ApplyLotCommand copies the value to the matching
        /// symbols.
        /// </summary>
        public string CommoditiesLots
        {
            get => _commodities;
            set
            {
                _commodities = value;
                OnPropertyChanged();
            }
        }

        public string ForexLots
        {
            get => _forex;
            set
            {
                _forex = value;
                OnPropertyChanged();
            }
        }

        public string CryptoLots
        {
            get => _crypto;
            set
            {
                _crypto = value;
                OnPropertyChanged();
            }
        }

        public string IndexLots
        {
            get => _index;
            set
            {
                _index = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so a new list must be assigned before the view
        /// binds to it.
        /// </summary>
        public ObservableCollection<PairModelViewModel> PairModelList
        {
            get => _pairModelList;
            set => _pairModelList = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters above pass no
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
