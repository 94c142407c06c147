using Bot.Resources;
using WellaVo.Constants;
using WellaVo.Enums;
using WellaVo.Helpers;
using WellaVo.Infrastructure;
using WellaVo.Java;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Providers;
using WellaVo.Service;
using WellaVo.Settings;
using WellaVo.Telegram;
using WellaVo.TelegramApi.TelegramUserBot;
using WellaVo.Utils;
using WellaVo.View;
using WellaVo.WPF;
using WellaVo.YandexTranslateHelper;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using OpenAPI.Net;
using QRCoder;
using RestClientIxtario;
using RestClientIxtario.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using TelegramWrapper.Manager;
using TelegramWrapper.Model;
using WTelegram;
using static WellaVo.Telegram.TelegramApi;
using static WellaVo.ThreeCommas.ThreeCommas;
using Action = System.Action;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using File = System.IO.File;
using Formatting = Newtonsoft.Json.Formatting;
using Hyperlink = System.Windows.Documents.Hyperlink;
using MessageBox = System.Windows.MessageBox;
using Task = System.Threading.Tasks.Task;
using TaskStatus = System.Threading.Tasks.TaskStatus;
using TelegramChat = WellaVo.Model.TelegramChat;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
    private async Task<bool> WaitClosure(long tradeId)
    {
        var count = 0;
        // Polls until the terminal reports the trade closed, with no timeout. The delay grows by 1
        // ms per poll, so the first ten polls wait 1+2+…+10 = 55 ms in total.
        while (!GlobalConnectionManager.IsTerminalClosed(tradeId))
        {
            // The delay stops growing at 3000, so a single poll never waits more than 3 s.
            if (count < 3000) count = count + 1;
            await Task.Delay(count);
        }

        return false;
    }

    /// <summary>
    /// Maps the global trade risk setting to a RiskType. EachPair counts as Lots, and any unmatched
    /// value falls back to Percentage.
    /// </summary>
    private RiskType GetRiskType(TelegramChat chat)
    {
        switch (SettingsManager.Options.TradeRisk)
        {
            case MainTradeRisk.Percentage:
                return RiskType.Percentage;
            case MainTradeRisk.Lots:
            case MainTradeRisk.EachPair:
                return RiskType.Lots;
            case MainTradeRisk.EachChannel:
                // Only EachChannel mode reads the chat's own risk settings.
                var c = chat.RiskChannel;
                switch (c)
                {
                    case ChannelTradeRisk.Percentage:
                        return RiskType.Percentage;
                    case ChannelTradeRisk.Lots:
                        return RiskType.Lots;
                    case ChannelTradeRisk.EachTP:
                        // Any chat TP risk type other than Lots becomes Percentage.
                        return chat.TpRisk.TradeRiskType == RiskType.Lots ? RiskType.Lots : RiskType.Percentage;
                }

                return RiskType.Percentage;
            case MainTradeRisk.EachTP:
                if (SettingsManager.Options.TradeRiskTP == RiskType.Lots)
                    return RiskType.Lots;
                
                return RiskType.Percentage;
        }

        return RiskType.Percentage;
    }

    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
    private async Task<decimal> GetSymbolValue(string symbol, ActionType actionType, bool canCache = false)
    {
        // The cached price is formatted with four decimals (1.23456 becomes "1.2346"), and the
        // same string is the key looked up in return_points. Only keys in that format can match.
        var price = NoneDealingPipSize.GetCachedPrice(symbol, actionType).ToString("F4");
        var monitoringSymbol =
            StringManager.GetMonitoringSymbol(
                InfrastructureCommon.CONSTANT_BROKER_OPTIONS
                    .GetInfrastructure(SettingsManager.Options.SelectedBrokerInstance)
                    ?.ConvertedSymbol(symbol));
        SendClientMessage(REMOVEME_MONITOR_PRICE.NotifyWithParam(monitoringSymbol), false);
        // The loop has no timeout. It ends only when a cache entry exists and does not contain the
        // price key.
        while (true) // workaround to potentially break when price does not match
        {
            // The cache key is the monitoring symbol, an underscore and the action type name. It
            // must be built the same way as the key used when the price is stored.
            var cur = await CacheManager.Get(ticker:
                $"{StringManager.GetMonitoringSymbol(InfrastructureCommon.CONSTANT_BROKER_OPTIONS.GetInfrastructure(SettingsManager.Options.SelectedBrokerInstance)?.ConvertedSymbol(symbol))}_{actionType.ToString()}");

            // A missing cache entry or an empty symbol is retried every 100 ms rather than treated
            // as failure.
            if (cur == null || string.IsNullOrEmpty(symbol))
            {
                await Task.Delay(100);
                continue;
            }

            if (!cur.return_points.ContainsKey(
                    price))
                return price.StringToDecimal();
            await Task.Delay(50);
        }
    }

    /// <summary>
    ///     TP sum to see if it is greater than the next TP
    /// </summary>
    /// <param name="f"></param>
    /// <param name="id"></param>
    /// <param name="numberTp"></param>
    /// <param name="tasks"></param>
    private void JobUpdateTPs(ForexItem f, int id, int numberTp, List<Task> tasks)
    {
        // A retry count of zero or less turns TP adjustment off entirely.
        if (SettingsManager.Options.RetriesToModify <= 0) // do not attempt to modify
            return;
        var pipAmount = SettingsManager.Options.ManualTradeModel.TPPips;
        if (pipAmount <= 0)
            return;

        // Symbols that MoneyManager flags get their pip distance multiplied by PIP_FACTOR before
        // the TP price is computed.
        var pips =
            MoneyManager.ShouldAjustPips(f.Symbol) ? pipAmount * AppConstants.PIP_FACTOR :
            pipAmount;
        var tpValue = MoneyManager.GetTpWithPipsValue(f.SymbolValue, f.Symbol, pips, f.ActionType, false);

        // Updating the last TP is checked against and written to TP2; any other TP number uses
        // TP3.
        var nextTp = numberTp == AppConstants.TP_LAST ? f.TP2 : f.TP3;
        // If the new TP would reach or pass the next level, no level is written and a modify job
        // is queued instead.
        if (tpValue >= nextTp)
        {
            // The task is created unstarted; whoever receives the list must start it.
            tasks.Add(new Task(() => { Task.WhenAll(JobModifyTrade(id, f)); }));
            return;
        }

        if (numberTp == AppConstants.TP_LAST)
            f.TP2 = tpValue;
        else
            f.TP3 = tpValue;
    }

    private async Task<IMetatraderOrder> WaitForOpenedTrade(long tradeId)
    {
        var trades = GlobalConnectionManager.GetOpenedTrade(tradeId);
        // The slower wait path runs only when no opened trade is found at once.
        if (trades == null) trades = await HandleWaitClosureAndWaitForTradeFromEA(tradeId, trades);

        return trades;
    }

    private async Task JobPartialClosure(long tradeId, ForexItem item, bool isBuy = false, String comment = null,
        bool forceClose = true)
    {
        await SendModifyTrade(tradeId, isBuy, comment, forceClose);
    }

    private void ProcessTPLine()
    {
        UseTP2 = SettingsManager.Options.ManualTradeModel.UseTP2;
        UseTP3 = SettingsManager.Options.ManualTradeModel.UseTP3;
    }

    /// <summary>
    /// Always call this from UI or Main Thread
    /// </summary>
    /// <param name="status"></param>
    private void OnMetaConnectionChange(MetatraderConnectionState status)
    {
        switch (status)
        {
            case MetatraderConnectionState.Connected:
                ConnectionStatus = UIResources.lblConnected;
                // Runs before DisconnectedbyUser is cleared, so the check still sees the value
                // from before the connection.
                CheckDisconnectedByUser();
                MetatraderApi.MetaTraderManager.DisconnectedbyUser = false;
                WellaVo.Managers.MetaTraderManager.ResetReconnectState();
                // Wakes anything waiting for the connection; the null check allows no waiter to
                // exist.
                np?.Set();
                break;
            case MetatraderConnectionState.MetaTraderReconnecting:
            case MetatraderConnectionState.Connecting:
            {
                DebugHelper.logMessage(UIResources.lblReconnectingMetaTrader, IdentifierLevel.Debug);
                break;
            }
            case MetatraderConnectionState.Disconnected:
                ConnectionStatus = UIResources.lblDisconnected;
                Title = Const.PRODUCT_NAME;

                // Runs on its own thread so the disconnect delay does not block the UI thread that
                // calls this method.
                new Thread(() =>
                {
                    ThreadManager.Wait(Const.DISCONNECTED_TIMSLEEP);
                    HandleDisconnectedScenario();
                }) { Priority = ThreadPriority.Highest }.Start();
                break;
        }
    }

    /// <summary>
    ///     This method sends the trades to matching EAs
    /// </summary>
    /// <param name="tradeId"></param>
    /// <param name="bid"></param>
    /// <param name="ask"></param>
    /// <param name="ReviewBidPrice"></param>
    /// <param name="dateTime"></param>
    /// <param name="deltaTrade"></param>
    /// <param name="isBuy"></param>
    /// <param name="useOrderType"></param>
    /// <returns></returns>
    private async Task<Result> JobSendTrade(long tradeId, double bid, double ask, double ReviewBidPrice,
        DateTime dateTime, ForexItem deltaTrade, bool isBuy = false, bool useOrderType = true)
    {
        return await SendTradeSignalToMatchingAtaches(tradeId, bid, ask, ReviewBidPrice, dateTime, deltaTrade, isBuy,
            useOrderType);
    }

    private void OnLicenseInfo(bool success)
    {
        ThreadManager.InvokeOnMainThread(() => { CheckProduct(success); });
    }

    private async Task<List<Task>> JobPlaceTrades(IMessage sourceMessage, TelegramChat chat, bool first,
        string broker = null)
    {
        var tasks = new List<Task>();
        var bDoSomethingWithInitialTrades = false;

        if (first)
        {
            /// <summary>
            /// This is for those CopyTrading. RiskCalculation only works with SL. Always there must be a
            /// SL to recalc the correct lotsize for CopyTrading.
            /// </summary>
            foreach (var deltaTrade in sourceMessage.DeltaTrades)
            {
                // Only trades with a stop loss qualify, because the risk recalculation depends on
                // the SL.
                if (deltaTrade.TradeManager.HasStopLoss &&
                    SettingsManager.Options.CopyTradeSettings.ScalpingProtectAutoDefineResultAtLoss)
                {
                    deltaTrade.TradeManager.CalculateRiskForSL(30, true); //it will use the last calculated lotsize
                }
            }
        }

        for (var i = 0; i < chat.DeltaTrades.Count; i++)
        {
            var trade = chat.DeltaTrades[i];

            // Set inside the loop, so it becomes true only when first is true and the chat has at
            // least one delta trade.
            bDoSomethingWithInitialTrades = first;

            if (trade.TradeManager == null)
                continue;

            if (!SymbolHelper.SymbolHasMappingOnAtatchAccount(trade.Symbol, trade.ActionType, GetRiskType(chat)))
                continue;

            if (LoggerManager.IsLiveKnowProfitsAndSL_Enabled_and_Broker_is_capable(trade.LiveSourceChannelId))
            {
                trade.TradeManager.TraceDepositBalanceFunds(0, IdentifierLevel.Default);
            }

            // && binds tighter than ||. OKEX sources always qualify; other sources qualify only on
            // the first pass and when the broker is not in CONSTANT_CHART_1D_SOURCES.
            if (sourceMessage.Infrastructure?.PureName == Broker.OKEX.NameFix() ||
                first && !InfrastructureCommon.CONSTANT_CHART_1D_SOURCES.TryGetValue(broker, out var calc))
            {
                if (await DoSomethingWithInitialTrades(chat, sourceMessage, trade))
                {
                    continue;
                }
            }
        }
        
        if (bDoSomethingWithInitialTrades)
            foreach (var deltaTrade in sourceMessage.DeltaTrades)
            {
                // Tasks are returned unstarted; the caller decides when they run.
                tasks.Add(new Task(() => { Task.WhenAll(JobUpdateTrade(deltaTrade.id, sourceMessage, chat)); }));
                //update pending orders on last operation
            }

        // Orders are placed whether or not any trade above was skipped.
        PlaceOrders(sourceMessage, sourceMessage.ActionType == ActionType.BuyNow, false, true,true);

        return tasks;
    }

    /// <summary>
    ///     Operate information send by Telegram post channels
    /// </summary>
    /// <param name="item"></param>
    /// <param name="wait"></param>
    private async Task<ValueTuple<long, string>> JobTradeMatchAsync(ForexItem item, bool wait = false)
    {
        if (item.ActionType is ActionType.SellNow or ActionType.BuyNow)
        {
            return await SendTrade(item);
        }

        if (item.ActionType is ActionType.CloseBoth or ActionType.CloseBuy or ActionType.CloseSell)
        {
            if (item.ActionType is ActionType.CloseBoth) return await ClosesPositions(item);
        }

        if (item.ActionType is ActionType.ModifyTP)
            return await ModifyTP(item);

        if (item.ActionType == ActionType.ClosePartial)
            return await ModifyStop(item);

        // Action types not routed above return an id of 0 and an empty string.
        return (0, "");
    }

    private void SendSmartNotification(string symbol, ActionType actionType, string entry, string stopLoss,
        string takeProfit)
    {
        if (!SettingsManager.Options.UseSmartNotification)
            return;

        var message = BuildSmartNotificationMessage(symbol, actionType, entry, stopLoss, takeProfit);
        // Blocks the calling thread until the notification send finishes.
        SendNotificationMessage(message, ru, 0).Wait();
    }

    private void RefreshTPLines()
    {
        ProcessTPLine();
    }

    private void AddTradeJob(ref List<Task> tasks, bool primary)
    {
        // The task is added unstarted; the owner of the list starts it.
        tasks.Add(primary ? new Task(RunPrimaryTradeJob) : new Task(RunSecondaryTradeJob));
    }
}
