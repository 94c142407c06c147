using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.WPF;
using Bot.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;
using RestClientBotty.WebHelper;
using TelegramWrapper.Model;
using RestClientBotty;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using WellaVo.Model.Messages;
using WellaVo.WPF.Views;
using TelegramWrapper;
using Newtonsoft.Json;
using WellaVo.Configs.UI;
using WellaVo.Analytics;
using WellaVo.Functions;

using WellaVo;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
    async Task InitBotty()
    {
        TelegramConnectingVisibility = Visibility.Visible;
        var task = await Services.Telegram.ConnectAsync().ConfigureAwait(false);

        // After ConfigureAwait(false) this may be a pool thread, so the bound properties are set
        // on the main thread.
        ThreadManager.InvokeOnMainThreadAsync(() =>
        {
            ConnectionTelegramStatus = task ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
            TelegramConnectingVisibility = Visibility.Collapsed;
        });
    }

    public void MenuSelector(TelegramMessageV2 message)
    {
        try
        {
            ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                switch (message.Text)
                {
                    // A when-guard is used because the resource label is not a constant. The
                    // SettingsManager command cases are const strings.
                    case string menuText when menuText == Bot.Resources.UIResources.lblMenuCommand:
                        // The configured bot chat id is used here. Only the default branch uses
                        // the sender's message.Chat.ChatId.
                        qa(Services.BottyFunctions.MainMenu(), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;
                    case WellaVo.Settings.SettingsManager.CloseCommand:
                        qa(Services.BottyFunctions.CloseMarketSpecificSymbolFirst(), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;
                    case WellaVo.Settings.SettingsManager.SetupCommand:
                        qa(Services.BottyFunctions.SetupMenu(), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;
                    case WellaVo.Settings.SettingsManager.HistoryCommand:
                        qa(Services.BottyFunctions.CheckHistoryOrder(MetaTraderManager.SendHistory(), Bot.Resources.UIResources.lblNoHistoryToSendV2), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;
                    case WellaVo.Settings.SettingsManager.AutomaticTradingEnableCommand:
                        // The confirmation is only sent after EnableAutoTrading completes. After
                        // ConfigureAwait(false), the Wait runs off the UI thread.
                        qa(Services.BottyFunctions.TryConnectMetaTrader(async () => { await Services.BottyFunctions.EnableAutoTrading().ConfigureAwait(false); qa(Bot.Resources.UIResources.lblAutomaticTradingEnabled, SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0).Wait(); }), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;
                    case WellaVo.Settings.SettingsManager.AutomaticTradingDisableCommand:
                        qa(Services.BottyFunctions.TryConnectMetaTrader(async () => { await Services.BottyFunctions.DisableAutoTrading().ConfigureAwait(false); qa(Bot.Resources.UIResources.lblAutomaticTradingDisabled, SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0).Wait(); }), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;
                    case WellaVo.Settings.SettingsManager.ListPendingOrdersCommand:
                        qa(Services.BottyFunctions.TryConnectMetaTrader(async () =>
                        {
                            var resultString = await Services.BottyFunctions.ListPendingOrders().ConfigureAwait(false);

                            // An empty or whitespace result means no pending orders. Returning
                            // here ensures lblSuccess is only sent together with a list.
                            if (string.IsNullOrWhiteSpace(resultString))
                            {
                                qa(Bot.Resources.UIResources.lblNoPendingOrdersFound, SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0).Wait();
                                return;
                            }

                            // Wait keeps the order: the success label finishes before the list is
                            // sent.
                            qa(Bot.Resources.UIResources.lblSuccess, SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0).Wait();
                            qa(resultString, SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0).Wait();
                        }), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;

                    default:
                        qa(Services.BottyFunctions.MainMenu(), message.Chat.ChatId, message?.Id ?? 0);
                        break;
                }
            });
        }
        catch (Exception)
        {
        }
    }

    public void MenuSelectorHelpRelated(TelegramMessageV2 message)
    {
        try
        {
            ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                switch (message.Text)
                {
                    case string helpText when helpText == Bot.Resources.UIResources.lblHelpCommand:
                        qa(Bot.Resources.UIResources.lblHelpCommand, SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);
                        break;

                    case WellaVo.Settings.SettingsManager.AnalyticsCommand:
                        qa(AnalyticsManager.GenerateBotTest(), SettingsManager.Options.Bot.BotChat.ChatId, message?.Id ?? 0);

                        break;

                    default:
                        qa(Services.BottyFunctions.MainMenu(), message.Chat.ChatId, message?.Id ?? 0);
                        break;
                }
            });
        }
        catch (Exception)
        {
        }
    }

    public void QLMessages(TelegramMessageV2 message)
    {
        try
        {
            string text = message.Text;
            // Only an empty string returns here. A null Text passes this check and then matches
            // none of the branches, because == with a null string is false.
            if (text == string.Empty)
            {
                return;
            }

            // The literal half-breakeven text is not SecureCommand, so below it takes the
            // Breakeven call.
            if (
                text == WellaVo.Settings.SettingsManager.SecureCommand ||
                text == WellaVo.Settings.SettingsManager.BreakevenCommand ||
                text == "Breakeven by Half CMD"
                )
            {
                // This stays null except for a SecureSpecific command. The second switch only
                // re-runs Secure/Breakeven when it holds a successful result.
                ForexItemResult all = null;
                // The target trade comes from the shared HeartbeatMetaClient.OpenPricesMessage,
                // not from the chat message. Its Type decides how OpenedTrade is chosen.
                switch (WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Type)
                {
                    case WellaVo.Configs.eMessageType.SecureAll:
                        Services.OpenedTradesManager.UpdateOpenedTrades(WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage);
                        break;
                    case WellaVo.Configs.eMessageType.SecureCurrentSelected:
                        // List Find returns null when no ticket matches, which leaves OpenedTrade
                        // null for the calls below.
                        Services.OpenedTradesManager.OpenedTrade = Services.OpenedTradesManager.AllOpenedTrades().Find(x => x.Ticket == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Ticket);
                        break;
                    case WellaVo.Configs.eMessageType.SecureSpecific:
                        // A trade matches when TP1, TP2 or TP3 equals Value1 and its Type equals
                        // Value2. The first match in list order wins.
                        Services.OpenedTradesManager.OpenedTrade = Services.OpenedTradesManager.AllOpenedTrades().Find(x => (x.TP1 == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Value1 && x.Type == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Value2) ||
                                                   (x.TP2 == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Value1 && x.Type == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Value2) ||
                                                   (x.TP3 == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Value1 && x.Type == WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Value2));

                        if (WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.IsCommand)
                        {
                            all = Services.OpenedTradesManager.GetOpenedTrade(Services.OpenedTradesManager.OpenedTrade, asset: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.SymbolName, messageSpecific: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.PricesSpecificString, ticket: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Ticket);
                            // If GetOpenedTrade returns null, the selection is cleared.
                            Services.OpenedTradesManager.OpenedTrade = all?.Item;
                        }
                        break;

                    default:
                        break;
                }

                string message1;
                if (text == WellaVo.Settings.SettingsManager.SecureCommand)
                    message1 = Services.OpenedTradesManager.Secure(Services.OpenedTradesManager.OpenedTrade, asset: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.SymbolName, messageSpecific: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.PricesSpecificString, ticket: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Ticket);
                else
                    message1 = Services.OpenedTradesManager.Breakeven(Services.OpenedTradesManager.OpenedTrade, asset: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.SymbolName, messageSpecific: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.PricesSpecificString, ticket: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Ticket);

                // For SecureSpecific, message1 is recomputed from all.Item. BreakevenCommand runs
                // Secure first and then Breakeven, so message1 ends up with the Breakeven result.
                switch (WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Type)
                {
                    case WellaVo.Configs.eMessageType.SecureSpecific:
                        // A command clears the selection afterwards. The "Breakeven by Half CMD"
                        // text keeps it.
                        if (WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.IsCommand && text != "Breakeven by Half CMD")
                            Services.OpenedTradesManager.OpenedTrade = null;

                        if (all != null && all.Success)
                        {
                            message1 = Services.OpenedTradesManager.Secure(ForexItem: all.Item, asset: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.SymbolName, messageSpecific: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.PricesSpecificString, ticket: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Ticket);
                            if (message.Text == WellaVo.Settings.SettingsManager.BreakevenCommand)
                            {
                                message1 = Services.OpenedTradesManager.Breakeven(ForexItem: all.Item, asset: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.SymbolName, messageSpecific: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.PricesSpecificString, ticket: WellaVo.Services.HeartbeatMetaClient.OpenPricesMessage.Ticket);
                            }
                        }
                        break;

                    default:
                        break;
                }

                if (text == WellaVo.Settings.SettingsManager.SecureCommand)
                {
                    if (!SettingsManager.Options.AllowSmartSecure)
                    {
                        qa(Bot.Resources.UIResources.lblSmartSecureIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                        return;
                    }
                }

                if (message.Text == WellaVo.Settings.SettingsManager.BreakevenCommand)
                {
                    try
                    {
                        // Result blocks the calling thread until the active trades are loaded.
                        var allActiveTrades = TradeManager.AllCurrentActiveTrades().Result;

                        if (allActiveTrades.Count > 0)
                        {
                            var tickets = allActiveTrades.Select(x => x.OrderTicket).ToArray();
                            if (tickets.Length > 0)
                            {
                                var now = DateTime.Now;
                                // Every underscore in message1 becomes the current tick count.
                                // With Ticks = 100, "a_b" becomes "a100b". DateTime.Now is read
                                // again here, so it can differ slightly from now.
                                var newTradeId = message1.Replace("_", DateTime.Now.Ticks.ToString());

                                TradeId tradeId = Utils.RandomCode(true);
                                var trade = WellaVo.Model.Trade.Create(tradeId, null, newTradeId, null, TimeFrame.H1, 1);
                                trade.GetModifyTags().Check(dbTrade: trade, otherString: "2", currentDateTime: now);
                                TradeManager.Update(trade);

                                // OpenedTrade must be set here. A null throws, and the catch sends
                                // lblSmartBreakevenError. The symbol is the first space-separated
                                // token of Type: "EURUSD Buy" gives "EURUSD".
                                var splitted = Services.OpenedTradesManager.OpenedTrade.Type.Split(" ");
                                var symbol = splitted[0];

                                var breakevenHalf = $"CMD: {symbol} breakevenByHalfCMD [{trade.TradeId}]";

                                qa(Services.OpenedTradesManager.OpenedTrade.Description() + $"{Environment.NewLine}CMD: {symbol} breakevenByHalf → Email, Telegram and Notification message when Trade [TP1] has reached{(Environment.NewLine)}{breakevenHalf}{Environment.NewLine}", SettingsManager.Options.Bot.BotChat.ChatId, 0);

                                // Every active ticket gets breakeven-by-half, all tied to the same
                                // trade record.
                                foreach (var item in tickets)
                                {
                                    TradeManager.ActivateBreakevenByHalf(item, email: true, telegram: true, notification: true, trade);
                                }

                                qa($"{Environment.NewLine}{trade}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                            }
                            // With active trades the method returns here. The screenshot and
                            // lblTradeSecurised below are only sent when there are none.
                            return;
                        }

                        MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId);

                        qa(Bot.Resources.UIResources.lblTradeSecurised, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    }
                    catch (Exception)
                    {
                        qa(Bot.Resources.UIResources.lblSmartBreakevenError, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    }

                    // BreakevenCommand always ends here. The screenshot further down is only
                    // reached for the secure and half-breakeven texts.
                    return;
                }

                var ig = Services.OpenedTradesManager.OpenedTrade?.SymbolValue;
                var mi = MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId, symbol: ig);
                Thread.Sleep(1000);
                var tradeSecured = Bot.Resources.UIResources.lblTradeSecurised;
                qa(tradeSecured, SettingsManager.Options.Bot.BotChat.ChatId, 0);

                return;
            }
            else if (text == WellaVo.Settings.SettingsManager.SmartModifySLCommand)
            {
                // Caption must have an element containing ": ", otherwise splitted[1] throws and
                // the outer catch reports lblError. Only the part after the first ": " is used.
                var splitted = message.Caption[0].Split(new string[] { ": " }, StringSplitOptions.RemoveEmptyEntries);

                decimal sl = 0M;
                var asset = string.Empty;

                // Keyword form: each token that parses as decimal overwrites sl, and every other
                // token overwrites asset, so the last of each wins. "SmartModifySLCommand EURUSD
                // 1.0850" gives asset "eurusd" and sl 1.0850. Parsing uses the current culture.
                if (splitted[1].Contains("SmartModifySLCommand"))
                {
                    sl = decimal.Zero;

                    var firstSplit = splitted[1].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var item in firstSplit)
                    {
                        if (decimal.TryParse(item, out decimal number))
                        {
                            sl = number;
                        }
                        else
                        {
                            asset = item.Trim().ToLower();
                        }
                    }
                }
                else
                {
                    // Otherwise the whole remainder must parse as a decimal. asset stays empty, so
                    // every open trade is a candidate.
                    sl = decimal.Parse(splitted[1]);
                }


                // The permission is checked after parsing, so a malformed caption reports the
                // parse error even when modifying SL is turned off.
                if (SettingsManager.Options.AllowModifyStopLoss == false)
                {
                    qa(Bot.Resources.UIResources.lblSmartModifySLIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                // Where is lazy, so this filter runs when SmartModifySL enumerates it. An empty
                // asset matches every symbol. Otherwise it is a case-insensitive substring match
                // with strLastShortcut removed on both sides. Trades already at sl are left out.
                var smartModLambda = Services.OpenedTradesManager.AllOpenedTrades().Where(a =>
                {
                    var adequateTrade = (asset.Length > 0 ? a.SymbolName.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower().Contains(asset.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower()) : true) &&
                        (a.StopLoss != sl);
                    return adequateTrade;
                }
                );
                // The screenshot runs on the thread pool alongside the modification, and nothing
                // waits for it.
                var smartModT = Task.Factory.StartNew(() => MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId));
                var onIndices = 0;
                var raw = Services.OpenedTradesManager.SmartModifySL(smartModLambda, sl, ref onIndices);
                if (raw.Success)
                {
                    Thread.Sleep(1000);
                    qa($"{raw.SuccessMessage}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }
                else
                {
                    qa(raw.ErrorMessage, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }

            }
            else if (text == WellaVo.Settings.SettingsManager.SmartModifyTPCommand)
            {
                var splitted = message.Caption[0].Split(new string[] { ": " }, StringSplitOptions.RemoveEmptyEntries);
                decimal tp = 0M;
                var asset = string.Empty;

                // Same token rules as the SL branch: the last decimal becomes tp and the last
                // other token becomes the asset.
                if (splitted[1].Contains("SmartModifyTPCommand"))
                {
                    tp = decimal.Zero;

                    var firstSplit = splitted[1].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var item in firstSplit)
                    {
                        if (decimal.TryParse(item, out decimal number))
                        {
                            tp = number;
                        }
                        else
                        {
                            asset = item.Trim().ToLower();
                        }
                    }
                }
                else
                {
                    tp = decimal.Parse(splitted[1]);
                }

                if (SettingsManager.Options.AllowModifyTakeProfit == false)
                {
                    qa(Bot.Resources.UIResources.lblSmartModifyTPIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                var smartModLambda = Services.OpenedTradesManager.AllOpenedTrades().Where(a =>
                {
                    var adequateTrade = (asset.Length > 0 ? a.SymbolName.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower().Contains(asset.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower()) : true);
                    // A trade is left out if tp already equals any one of TP1, TP2 or TP3.
                    var existingProperties = adequateTrade && (a.TP1 != tp && a.TP2 != tp && a.TP3 != tp);

                    return existingProperties;
                }
                );
                var smartModT = Task.Factory.StartNew(() => MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId));

                var raw = Services.OpenedTradesManager.SmartModifyTP(smartModLambda, tp);
                if (raw.Success)
                {
                    Thread.Sleep(1000);
                    qa($"{raw.SuccessMessage}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }
                else
                {
                    qa(raw.ErrorMessage, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }

            }
            else if (text == WellaVo.Settings.SettingsManager.SmartCloseHalfCommand)
            {
                if (SettingsManager.Options.AllowSmartCloseHalf == false)
                {
                    qa(Bot.Resources.UIResources.lblSmartCloseHalfIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                Services.OpenedTradesManager.OpenedTrade = Services.OpenedTradesManager.GetRandomOpenedTrade();

                var closeTemp = Services.OpenedTradesManager.Secure(Services.OpenedTradesManager.OpenedTrade);
                var ig = MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId, symbol: Services.OpenedTradesManager.OpenedTrade?.SymbolValue);
                Thread.Sleep(1000);

                qa(Bot.Resources.UIResources.lblTradeHasBeenHalfClosed, SettingsManager.Options.Bot.BotChat.ChatId, 0);
            }
            else if (text == WellaVo.Settings.SettingsManager.SmartCloseCommand)
            {
                if (SettingsManager.Options.AllowSmartClose == false)
                {
                    qa(Bot.Resources.UIResources.lblSmartCloseIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                Services.OpenedTradesManager.OpenedTrade = Services.OpenedTradesManager.GetRandomOpenedTrade();

                var closeTemp = Services.OpenedTradesManager.Secure(Services.OpenedTradesManager.OpenedTrade);
                var ig = MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId, symbol: Services.OpenedTradesManager.OpenedTrade?.SymbolValue);
                Thread.Sleep(1000);

                qa(Bot.Resources.UIResources.lblTradeClosed, SettingsManager.Options.Bot.BotChat.ChatId, 0);
            }
            else if (text == WellaVo.Settings.SettingsManager.PassCommand)
            {
                // With duplicates disallowed, this returns after reporting DuplicateTradeValue.
                if (SettingsManager.Options.AllowDuplicateTrade == false)
                {
                    qa(string.Format(Bot.Resources.UIResources.lblDuplicateTradeIsEnabled, SettingsManager.Options.DuplicateTradeValue), SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                qa(Bot.Resources.UIResources.lblSkipThisMessageThisIsNotATrade, SettingsManager.Options.Bot.BotChat.ChatId, 0);

                Services.OpenedTradesManager.OpenedTrade = Services.OpenedTradesManager.GetRandomOpenedTrade();

                // The trade limit is checked after a trade has been chosen but before the
                // tolerance count is set.
                if (SettingsManager.Options.MaxTradeAllowedExceeded(0))
                {
                    qa(Bot.Resources.UIResources.lblMaxTradeCountReached, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                SettingsManager.Options.Bot.ToleranceCountDuplicateTrade = 1;

                qa(Bot.Resources.UIResources.mnuProcessing, SettingsManager.Options.Bot.BotChat.ChatId, 0);

                if (SettingsManager.Options.AutoSubmit == false)
                {
                    qa(Bot.Resources.UIResources.lblAutoSubmitTrueISendTheTradeToMT4, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                    return;
                }

                qa(string.Format(Bot.Resources.UIResources.lblDuplicateTradeIsEnabled, SettingsManager.Options.DuplicateTradeValue), SettingsManager.Options.Bot.BotChat.ChatId, 0);
            }
        }
        catch (Exception ex)
        {
            // Any exception in this method, including caption parse and index errors, is reported
            // to the bot chat as lblError followed by the message.
            qa($"{UIResources.lblError}:{ex.Message}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
        }
    }

    /// <summary>
    /// This is async void, so the caller cannot await it or observe a failure. The try/catch below
    /// is the only handler for anything after the first await.
    /// </summary>
    public async void _messageToMeta(TelegramMessageV2 message)
    {
        try
        {
            if (SettingsManager.Options.MaxTradeAllowedExceeded(0))
            {
                qa(Bot.Resources.UIResources.lblMaxTradeCountReached, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                return;
            }

            await MetaTraderManager.ConnectToMetaTraderAsync();

            qa(Bot.Resources.UIResources.mnuProcessing, message.Chat.ChatId, 0);

            // SingleOrDefault throws when two entries share this text, and the catch reports it.
            // When none match, a null is passed to the extractor.
            var actual = ConversationList.SingleOrDefault(a => a.Text == message.Text);

            var rawResult = await WellaVo.Services.ForexExtractor.Extractor(Utils.RandomCode(), new List<TelegramMessageV2>() { actual }).ConfigureAwait(false);

            if (!rawResult.Success)
            {
                Handle(rawResult);
                return;

            }

            var tempoAA = ConversationList.SingleOrDefault(a => a.Id == message.Id);

            // Trade ids come from every conversation entry that has one, deduplicated with
            // TradeComparer.
            var lineIds = ConversationList
                .Where(a => a is not null && a.ContentItem is not null && !string.IsNullOrWhiteSpace(a.ContentItem.TradeId())
                ).Distinct(new TradeComparer()).ToList().ConvertAll(a => a.ContentItem.TradeId());

            var findCurrentTrade = await TradeManager.FindTrades(lineIds);
            // This needs FindTrades to return at least one entry.
            var tradeFoundMessage = findCurrentTrade[0];

            // Without an active trade, TradeId becomes null.
            rawResult.Item.TradeId = tradeFoundMessage.ActiveTrades.FirstOrDefault()?.TradeId;
            var rawResult2 = new ForexItemResult(rawResult.Success, rawResult.Item);
            await Services.LaterMessageBreakdownModule.Run(rawResult2, tempoAA).ConfigureAwait(false);

            Handle(rawResult2);

            var result = MetaTraderManager.SendDataToTelegram(false, true);
            // When Item1 is empty, the error message is sent in its place.
            qa(result.Item1.FirstOrDefault()?.DataReceived ?? result.ErrorMessage, SettingsManager.Options.Bot.BotChat.ChatId, 0);

            // The parameter shadows the outer rawResult, so each call reports the result it is
            // given.
            void Handle(ForexItemResult rawResult)
            {
                qa(rawResult.Success ? rawResult.Item?.ToString() : rawResult.Message, SettingsManager.Options.Bot.BotChat.ChatId, 0);

                if (!rawResult.Success)
                {
                    return;
                }

                // message.ContentItem must be non-null here. For non-command messages with
                // duplicates allowed, it is replaced by the parsed item.
                if (!message.ContentItem.IsCommand && SettingsManager.Options.AllowDuplicateTrade)
                {
                    message.ContentItem = rawResult.Item;
                    // Only "[" is removed, so an ID of "[42]" shows as "42]".
                    qa($"{Bot.Resources.UIResources.msgDuplicateTradeMessage}{Environment.NewLine}" +
                        $"{rawResult.Item?.ID.ToString().Replace("[", string.Empty)}" +
                        $"{Environment.NewLine}{Bot.Resources.UIResources.lblToSendTheTradeToMT4}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }
            }
        }
        catch (Exception ex)
        {
            qa($"{UIResources.lblError}:{ex.Message}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
        }
    }

    public void SmartModifySL(TelegramMessageV2 message)
    {
        try
        {
            if (SettingsManager.Options.AllowModifyStopLoss == false)
            {
                qa(Bot.Resources.UIResources.lblSmartModifySLIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                return;
            }

            // StartNew with an async lambda yields a Task<Task<T>>. Unwrap makes ContinueWith wait
            // for the modification result and not just for the lambda to reach its first await.
            Task.Factory.StartNew(async () =>
            {
                await MetaTraderManager.ConnectToMetaTraderAsync();

                // This blocks the pool thread until the symbol or alias is resolved.
                var symbol = message.ContentItem.SymbolOrAlias(MetaTraderManager.MT4Client).GetAwaiter().GetResult();

                // An empty symbol matches every trade. The new SL comes from ContentItem.Price,
                // and trades already at that SL are skipped.
                return Services.OpenedTradesManager.SmartModifySL(Services.OpenedTradesManager.AllOpenedTrades().Where(a =>
                                                                     (symbol!.Length > 0 ? a.SymbolName.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower().Contains(symbol!.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower()) : true) &&
                                                                     (a.StopLoss != message.ContentItem.Price)), message.ContentItem.Price);

            }).Unwrap().ContinueWith(a =>
            {
                // The outer catch only sees exceptions thrown before the task is queued. A fault
                // inside the task comes back here from Result as an AggregateException, on the
                // continuation's thread.
                var current = a.Result;
                // The screenshot is taken only after SmartModifySL has finished. In QLMessages it
                // runs in parallel with the modification.
                var result = MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId);

                if (current.Success)
                {
                    Thread.Sleep(1000);
                    qa($"{current.SuccessMessage}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }
                else
                {
                    qa($"{current.ErrorMessage}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }
            });
        }
        catch (Exception ex)
        {
           // Errors here are only logged, not sent to the chat as in QLMessages.
           LogManager.QLLog(ex);
        }
    }

    public void SmartModifyTP(TelegramMessageV2 message)
    {
        try
        {
            if (SettingsManager.Options.AllowModifyTakeProfit == false)
            {
                qa(Bot.Resources.UIResources.lblSmartModifyTPIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0);
                return;
            }

            Task.Factory.StartNew(async () =>
            {
                await MetaTraderManager.ConnectToMetaTraderAsync();

                var symbol = message.ContentItem.SymbolOrAlias(MetaTraderManager.MT4Client).GetAwaiter().GetResult();

                return Services.OpenedTradesManager.SmartModifyTP(Services.OpenedTradesManager.AllOpenedTrades().Where(a =>
                {
                    var symbolCompare = symbol!.Length > 0 ? a.SymbolName.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower().Contains(symbol!.Replace(Bot.Resources.UIResources.strLastShortcut, string.Empty).ToLower()) : true;
                    // All three take-profits must differ from the new price for a trade to
                    // qualify.
                    var hasDifferentTakeProfit = a.TP1 != message.ContentItem.Price && a.TP2 != message.ContentItem.Price && a.TP3 != message.ContentItem.Price;
                    return symbolCompare && (hasDifferentTakeProfit);
                }
                ), message.ContentItem.Price);

            }).Unwrap().ContinueWith(a =>
            {
                var current = a.Result;
                var result = MetaTraderManager.SendChartScreenshot(SettingsManager.Options.Bot.BotChat.ChatId);

                if (current.Success)
                {
                    Thread.Sleep(1000);
                    qa($"{current.SuccessMessage}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }
                else
                {
                    qa($"{current.ErrorMessage}", SettingsManager.Options.Bot.BotChat.ChatId, 0);
                }

            });
        }
        catch (Exception ex)
        {
           LogManager.QLLog(ex);
        }
    }
}
