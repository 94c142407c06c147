/*
 * Wraps one trading order for data binding. The constructor and UpdateUI copy profit, take-profit,
 * stop-loss and current price into fields whose setters raise PropertyChanged only when a value
 * changes. The other properties read straight from the wrapped order. The close command either
 * closes the order on a background task, or first asks the user to accept one-click mode.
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
using MetaTraderManager = WellaVo.Managers.MetaTraderManager;

namespace WellaVo.ViewModel.ItemViewModel;

public class MetatraderOrderViewModel : INotifyPropertyChanged
{
    private readonly IMetatraderOrder order;
    private double currentPrice;
    private double profit;
    private double stopLoss;
    private double takeProfit;
    private ICommand? closeTradeCommand;

    public ICommand CloseTradeCommand
    {
        get
        {
            // Created on the first read and reused on every later read.
            return closeTradeCommand ??= new CommandHandler(OnCloseTradeRequested);
        }
    }

    public MetatraderOrderViewModel(IMetatraderOrder metatraderOrder)
    {
        order = metatraderOrder;
        // Goes through the setters, but no handler can be attached yet, so nothing is notified
        // here.
        Profit = order.Profit;
        TP = order.TakeProfit;
        SL = order.StopLoss;
        CurrentPrice = order.CurrentPrice;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public string Action => MetaTraderManager.Localize(order.Action);

    public string Comment => order.Comment.ToString(CultureInfo.InvariantCulture);

    public double CurrentPrice
    {
        get => currentPrice;
        set
        {
            // Exact equality check: an equal value raises no event, while any tiny difference
            // does.
            if (currentPrice == value)
            {
                return;
            }

            currentPrice = value;
            OnPropertyChanged("CurrentPrice");
        }
    }

    public double Lots => order.Lots;

    public double OpenPrice => order.OpenPrice;

    public double Profit
    {
        get => profit;
        set
        {
            if (profit == value)
            {
                return;
            }

            profit = value;
            OnPropertyChanged("Profit");
            // ProfitColor is computed from Profit, so it needs its own notification to be redrawn.
            OnPropertyChanged("ProfitColor");
        }
    }

    /// <summary>
    /// Only a strictly positive profit is green; a profit of 0.0 falls to Red.
    /// </summary>
    public Brush ProfitColor => Profit > 0.0
        ? Brushes.LightGreen
        : Brushes.Red;

    public double SL
    {
        get => stopLoss;
        set
        {
            if (stopLoss == value)
            {
                return;
            }

            stopLoss = value;
            OnPropertyChanged("SL");
        }
    }

    public string Symbol => order.Symbol;

    public double Ticket => order.Ticket;

    public double TP
    {
        get => takeProfit;
        set
        {
            if (takeProfit == value)
            {
                return;
            }

            takeProfit = value;
            OnPropertyChanged("TP");
        }
    }

    public DateTime TradeDate => order.OpenTime;

    public IMetatraderOrder GetOrder() => order;

    /// <summary>
    /// The parameter hides the field, so values come from the argument while the stored order, and
    /// everything read from it, stays as it was.
    /// </summary>
    public void UpdateUI(IMetatraderOrder order)
    {
        Profit = order.Profit;
        TP = order.TakeProfit;
        SL = order.StopLoss;
        CurrentPrice = order.CurrentPrice;
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        // Copying the handler to a local keeps the null check and the call on the same delegate.
        PropertyChangedEventHandler? obj = this.PropertyChanged;
        if (obj != null)
        {
            obj(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private void OnCloseTradeRequested()
    {
        // Both flags must be set before a click closes the trade without asking.
        if (SettingsManager.Options.OneClickingMode && SettingsManager.Options.EULAOneClickingMode.Accepted)
        {
            Task.Run(OnCloseTrade);
            return;
        }

        // On acceptance this click only turns the mode on and saves; the trade is not closed until
        // the next click.
        if (UIManager.ShowOneClickingModeEULA())
        {
            SettingsManager.Options.OneClickingMode = true;
            SettingsManager.Options.EULAOneClickingMode.Accepted = true;
            SettingsManager.Options.EULAOneClickingMode.Asked = true;
            Task.Run(delegate
                {
                    SettingsManager.SaveSettings();
                });
        }
    }

    /// <summary>
    /// Runs on a thread-pool task, and closes the order by its ticket through the static API.
    /// </summary>
    private void OnCloseTrade() => MetatraderApi.MetaTraderManager.OrderClose(order.Ticket);
}
