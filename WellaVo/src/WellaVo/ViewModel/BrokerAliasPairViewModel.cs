/*
 * Backs a window that edits the list of broker pair aliases and shows trading details for one
 * broker symbol. On construction it starts two worker tasks. One loads the alias rows and the
 * other loads the broker's enabled symbols, and each posts its additions to the main thread one
 * item at a time. Choosing a symbol fetches its value, lot step, minimum lot and profit mode in
 * the background, and applies them only if the selection has not changed since. Regenerating
 * aliases rebuilds both lists, while saving writes the rows back to the settings and raises the
 * close event.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public class BrokerAliasPairViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept so it can be handed to each row view model created in PopulateItemsOnTable.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;
        private string _brokerAliasPairText;
        private BrokerAliasItemViewModel _brokerAliasPairSelected;
        private ICommand _generateAliasCommand;
        private Visibility _generatingVisibility;
        private ICommand _saveChangesCommand;
        private string _selectedSymbol;
        private double _minLot;
        private double _lotStep;
        private double _symbolValue;
        private string _profitCalculation;

        public BrokerAliasPairViewModel(IDialogCoordinator dialogCoordinator)
        {
            _dialogCoordinator = dialogCoordinator;

            ClearForm();
            GeneratingVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Raised only at the end of SaveChanges, after the settings have been written.
        /// </summary>
        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler PropertyChanged;

        public string Alias
        {
            get => _brokerAliasPairText;
            set
            {
                _brokerAliasPairText = value;
                OnPropertyChanged("Alias");
            }
        }

        public BrokerAliasItemViewModel AliasSelected
        {
            get => _brokerAliasPairSelected;
            set
            {
                _brokerAliasPairSelected = value;
                OnPropertyChanged("AliasSelected");
            }
        }

        /// <summary>
        /// Filled from worker threads through ThreadManager.InvokeOnMainThread. SaveChanges treats
        /// its current rows as the full content of the saved list.
        /// </summary>
        public ObservableCollection<BrokerAliasItemViewModel> BrokerAliasPairList { get; set; } = new ObservableCollection<BrokerAliasItemViewModel>();
        public ObservableCollection<string> BrokerSymbols { get; set; } = new ObservableCollection<string>();

        public ICommand GenerateCommand
        {
            get
            {
                // Created on first read and then cached, so every binding receives the same
                // command instance.
                if (_generateAliasCommand == null)
                    _generateAliasCommand = new CommandHandler(GenerateAliasCommand);

                return _generateAliasCommand;
            }
        }

        public Visibility GeneratingVisibility
        {
            get => _generatingVisibility;
            set
            {
                _generatingVisibility = value;
                OnPropertyChanged("GeneratingVisibility");
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveChangesCommand == null)
                    _saveChangesCommand = new CommandHandler(SaveChanges);

                return _saveChangesCommand;
            }
        }

        public string SelectedSymbol
        {
            get => _selectedSymbol;
            set
            {
                _selectedSymbol = value;

                OnPropertyChanged("SelectedSymbol");

                // Every assignment starts a background lookup for the new value, including the one
                // made after the symbol list loads.
                GetSymbolInfo();
            }
        }

        public double MinLot
        {
            get => _minLot;
            set
            {
                _minLot = value;
                OnPropertyChanged("MinLot");
            }
        }

        public double LotStep
        {
            get => _lotStep;
            set
            {
                _lotStep = value;
                OnPropertyChanged("LotStep");
            }
        }

        public double SymbolValue
        {
            get => _symbolValue;
            set
            {
                _symbolValue = value;
                OnPropertyChanged("SymbolValue");
            }
        }

        public string ProfitCalculation
        {
            get => _profitCalculation;
            set
            {
                _profitCalculation = value;
                OnPropertyChanged("ProfitCalculation");
            }
        }

        private void GetSymbolInfo()
        {
            var symbol = SelectedSymbol;

            Task.Run((Action)(() =>
            {
                // This runs on a worker thread, and the symbol is captured when the selection was
                // made. An empty or null symbol leaves the previous lot and profit values on screen.
                if (string.IsNullOrEmpty(symbol))
                    return;

                var symbolValue = MetatraderApi.MetaTraderManager.GetSymbolValue(symbol, ACTION_TYPE.OP_BUY);
                var lotStep = MetatraderApi.MetaTraderManager.GetBrokerPairLotStep(symbol);
                var minLot = MetatraderApi.MetaTraderManager.GetMinLot(symbol);
                var profitCalculation = MetatraderApi.MetaTraderManager.GetProfitCalculationModeString(symbol);

                ThreadManager.InvokeOnMainThread((Action)(() =>
                {
                    // Lookups can finish out of order when the user switches symbols quickly.
                    // Comparing against the current selection drops a result from an older pick,
                    // so the fields describe the symbol currently selected.
                    if (symbol != SelectedSymbol)
                        return;

                    SymbolValue = symbolValue;
                    LotStep = lotStep;
                    MinLot = minLot;
                    ProfitCalculation = profitCalculation;
                }));
            }));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the event is skipped. The setters pass their property name
            // explicitly rather than relying on CallerMemberName.
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ClearForm()
        {
            // Both collections are emptied on the calling thread before the loaders start, so a
            // reload does not append to old rows. The two tasks run independently, so either list
            // may fill first.
            BrokerAliasPairList.Clear();
            BrokerSymbols.Clear();

            Task.Run((Action)PopulateItemsOnTable);
            Task.Run((Action)PopulateSymbolList);
        }

        private void GenerateAliasCommand()
        {
            // The indicator is shown before the work starts. It is hidden on the main thread only
            // after UpdateAliasSymbols returns and the reload has been started.
            GeneratingVisibility = Visibility.Visible;

            Task.Run((Action)(() => { WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(); ThreadManager.InvokeOnMainThread((Action)(() => { ClearForm(); GeneratingVisibility = Visibility.Hidden; })); }));
        }

        private void SaveChanges()
        {
            var list = new List<BrokerAliasItem>();
            var brokerPairAliasList = SettingsManager.Options.BrokerPairAliasList.ToList();

            foreach (var item in BrokerAliasPairList.ToList())
            {
                // An existing settings entry is reused only when both Pair and Alias match, which
                // keeps its stored flags. A row whose alias was edited finds no match, so a new
                // entry is built from the row with its fourth argument set to true.
                var itemFoundInfoDict = brokerPairAliasList.FirstOrDefault(a => a.Pair == item.Pair && a.Alias == item.Alias);

                list.Add(itemFoundInfoDict ?? new BrokerAliasItem(item.Pair, item.Alias, item.GeneratedBySystem, true));
            }

            // The array is replaced wholesale, so any settings entry without a matching row in the
            // table is dropped.
            SettingsManager.Options.BrokerPairAliasList = list.ToArray();

            SettingsManager.SaveSettings();

            OnCloseWindows?.Invoke();
        }

        private void PopulateItemsOnTable()
        {
            var brokerPairFromConfigurationList = SettingsManager.Options.BrokerPairAliasList.ToList();
            var returnList = new List<BrokerAliasItem>();

            foreach (var item in brokerPairFromConfigurationList)
            {
                // The lookup searches the same list the item came from, so it returns the first
                // entry with that Pair and Alias. If a pair and alias are configured twice, that
                // first entry is added once for each copy.
                var itemFoundInfoDict = brokerPairFromConfigurationList.FirstOrDefault(a => a.Pair == item.Pair && a.Alias == item.Alias);

                returnList.Add(itemFoundInfoDict ?? new BrokerAliasItem(item.Pair, item.Alias, true, item.Exist));
            }


            // Symbols known to SymbolsManager with no configured entry for their pair are added as
            // rows whose alias equals the pair. Each is marked as generated, and its existence
            // comes from MetatraderApi.MetaTraderManager.SymbolExist. Synthetic indices are left
            // out when the broker is synthetic.
            returnList.AddRange(from item in SymbolsManager.SymbolDictionary.Keys
                                where brokerPairFromConfigurationList.FirstOrDefault(a => a.Pair == item) == null
                                where !WellaVo.Managers.MetaTraderManager.IsSyntheticBroker || !SymbolsManager.IsSyntheticIndice(item)
                                select new BrokerAliasItem(item, item, true, MetatraderApi.MetaTraderManager.SymbolExist(item)));

            // Sorting by Pair merges configured and discovered rows into one ordered table before
            // any row is posted to the UI.
            returnList = returnList.OrderBy(a => a.Pair).ToList();

            foreach (var item in returnList)
            {
                var aliasItem = item;
                ThreadManager.InvokeOnMainThread((Action)(() => { BrokerAliasPairList.Add(new BrokerAliasItemViewModel(aliasItem, _dialogCoordinator, this)); }));
            }
        }

        private void PopulateSymbolList()
        {
            // Disabled pairs are filtered out before sorting, so they never appear in the symbol
            // list.
            var symbols = MetatraderApi.MetaTraderManager.GetAllSymbols().Where(a => !MetatraderApi.MetaTraderManager.IsPairDisabled(a)).OrderBy(a => a);

            foreach (var symbol in symbols)
            {
                ThreadManager.InvokeOnMainThread((Action)(() => BrokerSymbols.Add(symbol)));
            }

            // Posted after all the add calls have been issued. On an empty list this sets null,
            // which GetSymbolInfo ignores, so the detail fields keep their previous values.
            ThreadManager.InvokeOnMainThread((Action)(() => { SelectedSymbol = BrokerSymbols.FirstOrDefault(); }));
        }
    }
}
