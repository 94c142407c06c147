/*
 * Backs a window that shows the broker's enabled symbols and a collection of pair and alias rows,
 * then saves those rows to settings. Construction and each regeneration call Reset, which clears
 * both collections and refills them on background tasks. Choosing a symbol fetches its minimum
 * lot, lot step, value and profit calculation mode off the UI thread. Results reach bound
 * properties and collections only through ThreadManager.InvokeOnMainThread. Generate rebuilds
 * alias symbols and then resets the lists, while Save writes the rows to SettingsManager and
 * raises OnCloseWindows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Enum;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel;

public partial class BrokerAliasPairViewModel : INotifyPropertyChanged
{
    private readonly IDialogCoordinator _dialogCoordinator;
    private string _alias;
    private BrokerAliasItemViewModel _aliasSelected;
    private double _minLot;
    private double _lotStep;
    private double _symbolValue;
    private string _profitCalculation;
    /// <summary>
    /// Both collections are created once and cleared in place by Reset. Their setters raise no
    /// change notification, so bindings depend on the collections' own change events.
    /// </summary>
    private ObservableCollection<BrokerAliasItemViewModel> _brokerAliasPairList = new();
    private ObservableCollection<string> _brokerSymbols = new();
    private ICommand _generateCommand;
    private Visibility _generatingVisibility;
    private ICommand _saveCommand;
    private string _selectedSymbol;

    public BrokerAliasPairViewModel(IDialogCoordinator dialogCoordinator)
    {
        _dialogCoordinator = dialogCoordinator;

        GeneratingVisibility = Visibility.Collapsed;

        Reset();
    }

    public event Action OnCloseWindows;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string Alias
    {
        get => _alias;
        set
        {
            _alias = value;
            OnPropertyChanged();
        }
    }

    public BrokerAliasItemViewModel AliasSelected
    {
        get => _aliasSelected;
        set
        {
            _aliasSelected = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<BrokerAliasItemViewModel> BrokerAliasPairList
    {
        get => _brokerAliasPairList;
        set => _brokerAliasPairList = value;
    }

    public ObservableCollection<string> BrokerSymbols { get => _brokerSymbols; set => _brokerSymbols = value; }

    public ICommand GenerateCommand => _generateCommand ??= new CommandHandler(GenerateCommandExecution);

    public Visibility GeneratingVisibility
    {
        get => _generatingVisibility;
        set
        {
            _generatingVisibility = value;
            OnPropertyChanged();
        }
    }

    public ICommand SaveCommand => _saveCommand ??= new CommandHandler(SaveCommandExecution);

    public string SelectedSymbol
    {
        get => _selectedSymbol;
        set
        {
            _selectedSymbol = value;
            OnPropertyChanged();
            // Every assignment starts a background fetch, including the automatic one after
            // symbols load. The fetch reads SelectedSymbol when it runs, so a quick later change
            // may be the one it reads.
            LoadAliasCommandExecution();
        }
    }

    public double MinLot
    {
        get => _minLot;
        set
        {
            _minLot = value;
            OnPropertyChanged();
        }
    }

    public double LotStep
    {
        get => _lotStep;
        set
        {
            _lotStep = value;
            OnPropertyChanged();
        }
    }

    public double SymbolValue
    {
        get => _symbolValue;
        set
        {
            _symbolValue = value;
            OnPropertyChanged();
        }
    }

    public string ProfitCalculation
    {
        get => _profitCalculation;
        set
        {
            _profitCalculation = value;
            OnPropertyChanged();
        }
    }

    private void LoadAliasCommandExecution()
    {
        Task.Run(() =>
        {
            // A null or empty selection, for example when no enabled symbols exist, leaves the
            // earlier MinLot, LotStep, SymbolValue and ProfitCalculation unchanged.
            if (string.IsNullOrEmpty(SelectedSymbol))
                return;

            var symbolValue = MetaTraderManager.GetSymbolValue(SelectedSymbol, ACTION_TYPE.OP_BUY, false, true);

            var lotStep = MetaTraderManager.GetBrokerPairLotStep(SelectedSymbol);

            var minLot = MetaTraderManager.GetMinLot(SelectedSymbol);

            var profitCalculation = MetaTraderManager.GetProfitCalculationModeString(SelectedSymbol);

            // The values are gathered on the worker thread and assigned together on the main
            // thread, because PropertyChanged updates bound controls.
            ThreadManager.InvokeOnMainThread(() =>
            {
                MinLot = minLot;

                LotStep = lotStep;

                SymbolValue = symbolValue;

                ProfitCalculation = profitCalculation;
            });
        });
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void GenerateCommandExecution()
    {
        // The indicator is shown before the work starts and is hidden again only after Generate
        // has reset the lists.
        GeneratingVisibility = Visibility.Visible;

        Task.Run(Generate);
    }

    private void Reset()
    {
        // Clearing happens before either refill task starts, so old entries are never mixed with
        // new ones.
        BrokerAliasPairList.Clear();

        BrokerSymbols.Clear();

        Task.Run(PopulateSymbols);

        Task.Run(GenerateBrokers);
    }

    private void SaveCommandExecution()
    {
        var brokerAliasList = new List<BrokerAliasItem>();

        // Works from a snapshot of the saved entries. Because the array is replaced by one built
        // only from the current rows, saved pairs that have no row are dropped.
        var brokerLiasSaved = SettingsManager.Options.BrokerPairAliasList.ToList();

        foreach (var brokerPair in BrokerAliasPairList)
        {
            // If saved entries repeat a pair, the first match is used.
            var brokerInDictionary = brokerLiasSaved.FirstOrDefault(a => a.Pair == brokerPair.Pair);

            // A saved entry with the same Pair is kept exactly as stored. Otherwise a new item is
            // built from the row's Pair, Alias and GeneratedBySystem, with true as the last
            // argument.
            var brokerAliasValue = brokerInDictionary ?? new BrokerAliasItem(brokerPair.Pair, brokerPair.Alias, brokerPair.GeneratedBySystem, true);

            brokerAliasList.Add(brokerAliasValue);
        }

        SettingsManager.Options.BrokerPairAliasList = brokerAliasList.ToArray();

        // The array is assigned first, then saved to storage, and only after that is the window
        // asked to close.
        SettingsManager.SaveSettings();

        OnCloseWindows?.Invoke();
    }

    private void GenerateBrokers()
    {
        // Disabled pairs are removed and the rest are sorted with default string ordering, so
        // EURUSD comes before GBPUSD.
        var brokerSymbol = MetaTraderManager.GetAllSymbols().Where(a => MetaTraderManager.IsPairDisabled(a) == false).OrderBy(a => a);

        foreach (var symbol in brokerSymbol)
        {
            ThreadManager.InvokeOnMainThread(() => BrokerSymbols.Add(symbol));
        }

        // Selecting the first sorted symbol, or null when there are none, runs the SelectedSymbol
        // setter, which loads that symbol's details.
        ThreadManager.InvokeOnMainThread(() => SelectedSymbol = BrokerSymbols.FirstOrDefault());
    }

    private void Generate()
    {
        // The full name is needed because MetaTraderManager in this file is aliased to the
        // MetatraderApi type.
        WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);

        ThreadManager.InvokeOnMainThread(() =>
        {
            Reset();

            GeneratingVisibility = Visibility.Collapsed;
        });
    }
}
