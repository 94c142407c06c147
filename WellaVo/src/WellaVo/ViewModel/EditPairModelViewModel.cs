/*
 * Edits per-symbol lot sizes and related trade settings before they are written back to the stored
 * options. The constructor copies the stored pair models into editable view models. The view can
 * then apply one lot value per asset category with ApplyLotCommand, or fill lots from the broker's
 * minimum with ResetToMinLotCommand, which runs on a background task and marshals each UI update
 * to the main thread. Save rebuilds the stored pair array from the edited list, clears the
 * first-run min-lot flag, persists settings and raises OnCloseWindows.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using RestClientBotty;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public class EditPairModelViewModel : INotifyPropertyChanged
    {
        public EditPairModelViewModel()
        {
            var pairsList = SettingsManager.Options.PairModelList;

            // Each category input starts at "1", the same value ResetToMinLot falls back to when
            // the broker gives no usable minimum.
            ForexLots = "1";
            IndexLots = "1";
            CommoditiesLots = "1";
            CryptoLots = "1";
            for (var i = 0; i < pairsList.Length; i++)
            {
                var pair = pairsList[i];

                // Synthetic indices are left out of the list unless the broker offers them. Save
                // rebuilds the stored list from this list and keeps them as stored.
                if (!MetaTraderManager.IsSyntheticBroker
                    && SymbolsManager.IsSyntheticIndice(pair.Symbol))
                    continue;

                PairModelList.Add(new PairModelViewModel(pair));
            }

            // Save sets this flag to false, so the automatic broker query runs on each open until
            // a save has happened.
            if (SettingsManager.Options.ShouldSetMinLots)
                ResetToMinLot();
        }

        public event Action? OnCloseWindows;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The command is created on first access and cached in its field, so later reads return
        /// the same instance.
        /// </summary>
        public ICommand ApplyLotCommand
        {
            get => applyLotCommand ??= new CommandHandler(ApplyLots);
        }

        public string CommoditiesLots
        {
            get => commoditiesLots;
            set
            {
                commoditiesLots = value;
                OnPropertyChanged();
            }
        }

        public string ForexLots
        {
            get => forexLots;
            set
            {
                forexLots = value;
                OnPropertyChanged();
            }
        }

        public string CryptoLots
        {
            get => cryptoLots;
            set
            {
                cryptoLots = value;
                OnPropertyChanged();
            }
        }

        public string IndexLots
        {
            get => indexLots;
            set
            {
                indexLots = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is read from options on every access and raises no change notification.
        /// </summary>
        public bool IsRiskPerPairEnabled
            => SettingsManager.Options.TradeRisk == Model.Enums.MainTradeRisk.EachPair;

        public ObservableCollection<PairModelViewModel> PairModelList
        {
            get => pairModelList;
            set => pairModelList = value;
        }

        public ICommand ResetToMinLotCommand
        {
            get => resetToMinLotCommand ??= new CommandHandler(ResetToMinLot);
        }

        public ICommand SaveCommand
        {
            get => saveCommand ??= new CommandHandler(Save);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The checks are separate ifs rather than else-if, so a symbol matching several categories
        /// ends with the last match. Crypto overrides commodities, commodities overrides index, and
        /// index overrides forex. The strings are copied without parsing.
        /// </summary>
        private void ApplyLots()
        {
            foreach (var pair in PairModelList)
            {
                if (SymbolsManager.IsForex(pair.Symbol))
                    pair.Lots = ForexLots;
                if (SymbolsManager.IsIndice(pair.Symbol))
                    pair.Lots = IndexLots;
                if (SymbolsManager.IsCommodities(pair.Symbol))
                    pair.Lots = CommoditiesLots;
                if (SymbolsManager.IsCrypto(pair.Symbol))
                    pair.Lots = CryptoLots;
            }
        }

        private void ResetToMinLot()
        {
            // Pairs are queried one at a time because .Result blocks the task until each call
            // finishes. The first disconnected check stops the loop, which leaves the remaining
            // pairs with their current lots.
            Task.Run(() =>
            {
                foreach (var modelList in PairModelList)
                {
                    if (!MetatraderApi.MetaTraderManager.IsConnected)
                        break;
                    var modelPair = modelList;
                    // Each pair shows "--" while its query is pending.
                    ThreadManager.InvokeOnMainThread(() => modelPair.Lots = "--");
                    // The broker's alias is used when one is mapped for the symbol; otherwise the
                    // plain symbol is used.
                    var modelPairAlias = SettingsManager.Options.BrokerPairAliasList
                        .FirstOrDefault(a => a.Pair == modelPair.Symbol)?.Alias ?? modelPair.Symbol;

                    // Invariant culture keeps the decimal point fixed, so a minimum of 0.01
                    // becomes "0.01" on any locale.
                    var result = MetaTraderManager.Execute(() => MetatraderApi.MetaTraderManager.GetMinLot(modelPairAlias).ToString(CultureInfo.InvariantCulture), true).Result;
                    ThreadManager.InvokeOnMainThread(() =>
                        modelPair.Lots = !result.Success || result.Result == "--" ? "1" : result.Result);
                }
            });
        }

        private void Save()
        {
            // IsOn true is stored as Sell and false as Buy. Stored pairs absent from the list are
            // appended after the edited ones. For example, stored [EURUSD, Vol75] with list
            // [EURUSD] saves [EURUSD (edited), Vol75].
            SettingsManager.Options.PairModelList = PairModelList.Select(a => new PairModel(
                a.Symbol,
                a.Description,
                a.Enabled,
                a.GetLots,
                a.AllowUniqueActionType,
                a.IsOn ? ActionType.Sell : ActionType.Buy,
                a.GetTpOpen,
                a.GetSlOpen,
                a.TpSlOpenSet))
                .Concat(SettingsManager.Options.PairModelList.Where(pair => PairModelList.All(a => a.Symbol != pair.Symbol))).ToArray();
            SettingsManager.Options.ShouldSetMinLots = false;
            SettingsManager.SaveSettings();
            // The close request is raised only after settings have been saved.
            OnCloseWindows?.Invoke();
        }

        private ICommand? applyLotCommand;
        private string commoditiesLots;
        private string forexLots;
        private string indexLots;
        private ICommand? resetToMinLotCommand;
        private ICommand? saveCommand;
        private string cryptoLots;
        private ObservableCollection<PairModelViewModel> pairModelList = new ObservableCollection<PairModelViewModel>();
    }
}
