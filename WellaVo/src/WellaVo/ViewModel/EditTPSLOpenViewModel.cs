/*
 * Loads the saved pair settings into editable rows for the take-profit and stop-loss open values,
 * and writes them back on save. The constructor reads SettingsManager.Options.PairModelList, skips
 * synthetic indices unless the broker is synthetic, fills unset pairs from the global pip
 * defaults, and wraps each pair in a PairModelViewModel. SaveCommand runs OnSave, which replaces
 * the stored list, persists the settings and raises OnCloseWindows so the owning window can close.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using RestClientBotty;

namespace WellaVo.ViewModel;

public class EditTPSLOpenViewModel : INotifyPropertyChanged
{
    #region Define members.

    private ICommand _SaveCommand;

    private ObservableCollection<PairModelViewModel> _pairModelList;

    #endregion

    #region Public events.

    /// <summary>
    /// Define a property changed action.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
        
    #endregion

    #region Constructors.

    public EditTPSLOpenViewModel()
    {
        _pairModelList = new ObservableCollection<PairModelViewModel>();

        // Add pair model.
        foreach (var pairModel in SettingsManager.Options.PairModelList)
        {
            // If it's not a synthetic broker, don't add synthetic indices.
            if (!MetaTraderManager.IsSyntheticBroker && SymbolsManager.IsSyntheticIndice(pairModel.Symbol)) continue;
            // Pairs never configured take the global SlOpenPips and TpOpenPips values. Setting the
            // flag keeps later openings from overwriting values already stored for that pair.
            // These writes go onto the stored pair objects themselves, before any save.
            if (!pairModel.TpAndSlOpenSet)
            {
                pairModel.SlOpenPips = SettingsManager.Options.SlOpenPips;
                pairModel.TpOpenPips = SettingsManager.Options.TpOpenPips;
                
                pairModel.TpAndSlOpenSet = true;
            }
                
            PairModelList.Add(new PairModelViewModel(pairModel));
        }
    }

    #endregion

    #region Public events.

    /// <summary>
    /// Define on close windows command.
    /// </summary>
    public event Action OnCloseWindows;

    #endregion

    #region Properties.

    public ObservableCollection<PairModelViewModel> PairModelList
    {
        get => _pairModelList;
        set => _pairModelList = value;
    }

    /// <summary>
    /// The command is created on first read and then reused.
    /// </summary>
    public ICommand SaveCommand => _SaveCommand ?? (_SaveCommand = new CommandHandler(OnSave));

    #endregion

    #region Public methods.

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Private methods.

    private void OnSave()
    {
        // For example, stored [EURUSD, a synthetic index] on a non-synthetic broker gives rows
        // [EURUSD]. The new list is [EURUSD rebuilt from its row, the index as stored], so skipped
        // pairs end up after the shown ones. Matching is by Symbol only.
        var options = SettingsManager.Options;

        // Rebuilds the list from the shown rows, and pairs skipped in the constructor are kept
        // as stored. A toggled row maps to Sell, otherwise Buy.
        options.PairModelList = PairModelList.Select(item => new PairModel(item.Symbol, 
            item.Description, item.Enabled, item.GetLots, item.AllowUniqueActionType, 
            item.IsOn ? ActionType.Sell : ActionType.Buy, item.GetTpOpen, item.GetSlOpen, item.TpSlOpenSet))
            .Concat(options.PairModelList.Where(pair => PairModelList.All(item => item.Symbol != pair.Symbol))).ToArray();

        // The rebuilt list is persisted before the close event is raised.
        SettingsManager.SaveSettings();

        OnCloseWindows?.Invoke();
    }

    #endregion
}
