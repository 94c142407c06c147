/*
 * Presents one MetaTrader order to WPF bindings and lets the user close it. Symbol, lots, open
 * price and the other fixed fields are read straight from the order given to the constructor.
 * Price, profit, stop loss and take profit are cached and refreshed through UpdateUI, which raises
 * change notifications only for values that actually changed. Closing runs on a background task
 * and depends on the one-click mode settings.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;
using MetatraderApi;

namespace WellaVo.ViewModel.ItemViewModel;

public class MetatraderOrderViewModel : INotifyPropertyChanged
{
    #region Field

    private readonly IMetatraderOrder _metatraderOrder;

    private double _currentPrice;
    private double _profit;
    private double _sl;
    private double _tp;

    private ICommand _closeTradeCommand;

    #endregion

    #region Public Properties

    /// <summary>
    /// Built lazily on first access. The close request is sent only when one-click mode is on and
    /// its EULA is accepted. Otherwise the EULA dialog is shown, and accepting it only enables and
    /// saves the mode, so the order is closed on a later click.
    /// </summary>
    public ICommand CloseTradeCommand => _closeTradeCommand ?? (_closeTradeCommand = new CommandHandler(() =>
    {
        if (SettingsManager.Options.OneClickingMode && SettingsManager.Options.EULAOneClickingMode.Accepted)
        {
            Task.Run(() =>
            {
                MetatraderApi.MetaTraderManager.OrderClose(_metatraderOrder.Ticket);
            });
        }
        else if (UIManager.ShowOneClickingModeEULA())
        {
            SettingsManager.Options.OneClickingMode = true;
            SettingsManager.Options.EULAOneClickingMode.Accepted = true;
            SettingsManager.Options.EULAOneClickingMode.Asked = true;

            Task.Run(SettingsManager.SaveSettings);
        }
    }));

    public MetatraderOrderViewModel(IMetatraderOrder metatraderOrder)
    {
        _metatraderOrder = metatraderOrder;
        CurrentPrice = metatraderOrder.CurrentPrice;
        TP = metatraderOrder.TakeProfit;
        Profit = metatraderOrder.Profit;
        SL = metatraderOrder.StopLoss;
    }

    /// <summary>
    /// The qualified name selects the WellaVo.Managers class, not the MetatraderApi
    /// MetaTraderManager used for closing.
    /// </summary>
    public string Action => WellaVo.Managers.MetaTraderManager.Localize(_metatraderOrder.Action);

    public string Comment =>  _metatraderOrder.Comment.ToString(CultureInfo.InvariantCulture);

    public double CurrentPrice
    {
        get => _currentPrice;
        set
        {
            // An exact comparison suppresses redundant notifications; NaN never equals itself, so
            // a NaN value notifies on every set.
            if (_currentPrice == value) return;

            _currentPrice = value;
            OnPropertyChanged(nameof(CurrentPrice));
        }
    }

    public double Lots => _metatraderOrder.Lots;

    public double OpenPrice => _metatraderOrder.OpenPrice;

    public double Profit
    {
        get => _profit;
        set
        {
            if (_profit == value) return;

            _profit = value;
            
            OnPropertyChanged(nameof(Profit));
            // ProfitColor is derived from Profit, so bindings to it are told to re-read here.
            OnPropertyChanged(nameof(ProfitColor));
        }
    }

    public Brush ProfitColor
    {
        get
        {
            // Zero counts as a loss: a Profit of 0 gives red, while 0.01 gives light green.
            if (Profit > 0)
            {
                return Brushes.LightGreen;
            }

            return Brushes.Red;
        }
    }

    public double SL
    {
        get => _sl;
        set
        {
            if (_sl == value) return;

            _sl = value;
            OnPropertyChanged(nameof(SL));
        }
    }

    public string Symbol => _metatraderOrder.Symbol;

    public double Ticket => _metatraderOrder.Ticket;

    public double TP
    {
        get => _tp;
        set
        {
            if (_tp == value) return;

            _tp = value;
            OnPropertyChanged(nameof(TP));
        }
    }

    public DateTime TradeDate => _metatraderOrder.OpenTime;
    #endregion



    #region Public Event
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
    #region Public Methods

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        var handler = PropertyChanged;
        if (handler == null)
            return;

        handler(this, new PropertyChangedEventArgs(propertyName));
    }

    public IMetatraderOrder GetOrder()
    {
        return _metatraderOrder;
    }

    /// <summary>
    /// Copies only the four live values from the given order; Symbol, Lots and the other
    /// pass-through properties keep reading the order held since construction.
    /// </summary>
    public void UpdateUI(IMetatraderOrder order)
    {
        Profit = order.Profit;
        CurrentPrice = order.CurrentPrice;
        SL = order.StopLoss;
        TP = order.TakeProfit;
    }

    #endregion
}
