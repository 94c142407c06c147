using System.ComponentModel;
using System.Linq;
using System.Threading;
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using MetaTraderManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Polling loop that runs until UpdateRunningList turns false. Each pass waits SelectedMs,
        /// and waits 3000 ms more while disconnected, so a disconnected pass lasts SelectedMs +
        /// 3000 ms.
        /// </summary>
        private void RunningListUpdate()
        {
            while (UpdateRunningList)
            {
                Thread.Sleep(SelectedMs);

                if (!MetaTraderManager.IsConnected)
                    Thread.Sleep(3000);
                else
                {
                    var metatraderOrders = MetaTraderManager.GetAllOpenedOrders()
                        .ToList();

                    // Entries none of whose tickets match any open terminal order are treated as
                    // closed outside the bot and are dropped from the list.
                    var manualTradeClose = RunningList.Select(metatraderOrderViewModel => new
                        {
                            TicketResult = metatraderOrderViewModel,
                            ModelMetatrader = metatraderOrders.Any(i =>
                                metatraderOrderViewModel.Model.Tickets.Any(ticket => ticket.Id == i.Id))
                        })
                        .Where(i => !i.ModelMetatrader)
                        .Select(i => i.TicketResult)
                        .ToList();

                    // Open orders that already have an entry in the list. These are refreshed in
                    // place rather than added again.
                    var runningTrade = metatraderOrders.Select(metatraderOrder => new
                        {
                            ModelMetatrader = metatraderOrder,
                            Running = RunningList.Any(i =>
                                i.Model.Tickets.Any(ticket => ticket.Id == metatraderOrder.Id))
                        })
                        .Where(i => i.Running)
                        .Select(i => i.ModelMetatrader)
                        .ToList();

                    // RunningList is changed only on the UI thread because it is bound to the
                    // view.
                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        foreach (var i in manualTradeClose)
                            RunningList.Remove(i);
                    });

                    foreach (var i in runningTrade)
                    {
                        if (i != null)
                            ThreadManager.InvokeOnMainThread(() =>
                            {
                                // The lookup runs inside the UI callback, so the index matches the
                                // list at that moment. An entry removed in the meantime yields
                                // null and is skipped.
                                var item = RunningList.FirstOrDefault(model =>
                                    model.Model.Tickets.Any(ticket => ticket.Id == i.Id));

                                if (item != null)
                                    RunningList[RunningList.IndexOf(item)] = MetatraderOrderViewModel.FromModel(i);
                            });
                    }

                    // After this loop metatraderOrders holds only orders with no entry yet, which
                    // the last loop adds.
                    foreach (var metatraderOrder in runningTrade)
                    {
                        metatraderOrders.Remove(metatraderOrder);
                    }

                    nv = MetaTraderManager.GetAccountBalance();
                    nw = MetaTraderManager.GetAccountEquity();
                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        OnPropertyChangedFloatingAmount();
                        OnPropertyChangedFloatingEquity();
                    });

                    foreach (var runningOpen in metatraderOrders)
                    {
                        // An order counts as present if one of its ticket ids equals an entry's
                        // model id, or if its symbol contains an entry's symbol. For example, with
                        // an entry for "EURUSD", an order on "EURUSD.m" is not added.
                        var itemExist =
                            RunningList.FirstOrDefault(i =>
                                runningOpen.Tickets.Any(ticket => ticket.Id == i.Model.Id) ||
                                runningOpen.Symbol.Contains(i.Model.Symbol));

                        // The worker blocks until the add has run on the UI thread, so the next
                        // order's lookup sees the entry just added.
                        var action = new ManualResetEvent(false);
                        ThreadManager.InvokeOnMainThread(() =>
                        {
                            if (itemExist is null)
                                RunningList.Add(MetatraderOrderViewModel.FromModel(runningOpen));
                            action.Set();
                        });
                        action.WaitOne();
                    }
                }
            }
        }

        private void SendChat() => TextChat = string.Empty;

        private void SmartModifyTradeAlreadyFinished() => SendMessage(UIResources.lblSmartModifyTradeAlreadyFinished, SettingsManager.Options.Bot.BotChat.ChatId, false).Wait();
        private void SmartModifyTradeNotFound() => SendMessage(UIResources.lblTradeNotFound, SettingsManager.Options.Bot.BotChat.ChatId, false).Wait();

        private void ConnectMetatrader()
        {
            // Connecting holds this lock so two connect passes never update settings at the same
            // time.
            lock (MetaTraderManager.LockMt4LocalConnecting)
            {
                if (!MetaTraderManager.IsConnected)
                    return;

                var balance = MetaTraderManager.GetAccountBalance();
                var balanceCurrency = MetaTraderManager.GetWalletSymbol();

                // With no currency reported, nothing is written to settings and the broker is not
                // detected.
                if (string.IsNullOrEmpty(balanceCurrency)) return;
                
                // The balance is truncated toward zero when cast, so 1234.99 is stored as 1234. A
                // user override keeps the stored amount.
                if (!SettingsManager.Options.OverrideBalance)
                    SettingsManager.Options.AccountAmount = (int)balance;

                // A currency not listed here leaves AccountCurrency as it was.
                switch (balanceCurrency)
                {
                    case "USD":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.USD;
                        break;
                    case "JPY":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.JPY;
                        break;
                    case "EUR":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.EUR;
                        break;
                    case "AUD":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.BRL;
                        break;
                    case "CAD":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.REAL;
                        break;
                }

                var accountNumber = WellaVo.Managers.MetaTraderManager.Execute(MetaTraderManager.GetAccountNumber, true).Result.Result;
                var server = WellaVo.Managers.MetaTraderManager.Execute(MetaTraderManager.GetAccountServer, true).Result.Result ?? string.Empty;

                #region Scalping

                // The alias reload runs only once, because the flag is set right after it and
                // stays set.
                if (server.ToLower().Contains("scalping market") &&
                    !SettingsManager.Options.ReloadAliasRaiseGroup)
                {
                    WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);
                    SettingsManager.Options.ReloadAliasRaiseGroup = true;
                }

                #endregion

                ThreadManager.InvokeOnMainThread(() => SettingsManager.Options.AccountNumber = accountNumber);

                // With no server name, the aliases are cleared and the method returns before the
                // broker name is saved or the list is cleared.
                if (string.IsNullOrEmpty(server))
                {
                    lu = null;
                    return;
                }

                // The first name found wins, so the order of these checks matters when a server
                // name contains more than one of them. When a broker has no entry in the table,
                // TryGetValue leaves lu null.
                if (server.Contains("MultiBank"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.MultiBank, out lu);
                else if (server.Contains("Plus500"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.Plus500, out lu);
                else if (server.Contains("FP Markets"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.Fp_Markets, out lu);
                else if (server.Contains("FortPro"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.FortPro, out lu);
                else if (server.Contains("Rico S.A."))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.Rico, out lu);
                else if (server.Contains("ActivTrades"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.ActivTrades, out lu);
                else if (server.Contains("FxDD"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.FxDD, out lu);
                else if (server.Contains("ThinkForex"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.ThinkForex, out lu);
                else if (server.Contains("Cypherglobal"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.Cypherglobal, out lu);
                else if (server.Contains("NationalBank"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.NationalBank, out lu);
                else if (server.Contains("AvaTrade"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.AvaTrade, out lu);
                else if (server.Contains("OctaFX"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.OctaFX, out lu);
                else if (server.Contains("InvestTech"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.InvestTech, out lu);
                else if (server.Contains("CFTC"))
                    Const.BrokerIndicesAlias.TryGetValue(Broker.CFTC, out lu);
                else
                    lu = null;

                SettingsManager.Options.BrokerName = server;
                SettingsManager.SaveSettings();
                OnBrokerChanged();
                // Entries from the previous server no longer match this account's tickets, so the
                // list is emptied after the broker change.
                ThreadManager.InvokeOnMainThread(ClearListRunningWhenServerReload);
            }
        }

        private void ClearListRunningWhenServerReload() => RunningList.Clear();

        private void ClearListRunning()
        {
            ListSymbols.Clear();
            me.Clear();
        }
    }
}
