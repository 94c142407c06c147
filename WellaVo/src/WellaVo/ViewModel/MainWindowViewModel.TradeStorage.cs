/*
 * Keeps the bot's trade and conversation records in the shared historical settings, guarding the
 * historical lists with HistoricalLock. Incoming signals are checked against running trades for
 * duplicates, then stored with the open price of their order looked up by ticket. When a channel
 * message is edited or deleted, the matching running trades are found by order number, channel ID
 * or message text. Risk is chosen from the global or per-channel options, and notification text is
 * built only when smart notification is on.
 */
using System.ComponentModel;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using Bot.Resources;
using RestClientBotty;
using static WellaVo.Utils.Const;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
    #region Private Methods

    /// <summary>
    /// A return of 0 means the trade is sized in lots rather than by percentage. For EachChannel
    /// with Percentage, a channel value of 0 falls back to the global value, then to 1; for example
    /// channel 0 and global 2 give 2, and both 0 give 1. MainTradeRisk.Percentage returns the
    /// global value even when it is 0. The TP modes return the first non-zero of TP1 and TP2,
    /// otherwise TP3, which may itself be 0.
    /// </summary>
    private static double GetRiskPercentage(TelegramChat chat)
    {
        return SettingsManager.Options.TradeRisk switch
        {
            MainTradeRisk.EachChannel => chat.RiskChannel switch
            {
                ChannelTradeRisk.Percentage => chat.RiskPercentage != 0 ? chat.RiskPercentage :
                    SettingsManager.Options.RiskPercentage != 0 ? SettingsManager.Options.RiskPercentage : 1,
                ChannelTradeRisk.Lots => 0,
                ChannelTradeRisk.EachTP => chat.TpRisk.TradeRiskType switch
                {
                    TPTradeRisk.Percentage => chat.TpRisk.RiskPercentageTP1 != 0 ? chat.TpRisk.RiskPercentageTP1 :
                        chat.TpRisk.RiskPercentageTP2 != 0 ? chat.TpRisk.RiskPercentageTP2 : chat.TpRisk.RiskPercentageTP3,
                    _ => 0
                },
                _ => SettingsManager.Options.RiskPercentage != 0 ? SettingsManager.Options.RiskPercentage : 1
            },
            MainTradeRisk.Percentage => SettingsManager.Options.RiskPercentage,
            MainTradeRisk.Lots => 0,
            MainTradeRisk.EachPair => 0,
            MainTradeRisk.EachTP => SettingsManager.Options.TradeRiskTP switch
            {
                TPTradeRisk.Lots => 0,
                _ => SettingsManager.Options.RiskPercentageTP1 != 0 ? SettingsManager.Options.RiskPercentageTP1 :
                    SettingsManager.Options.RiskPercentageTP2 != 0 ? SettingsManager.Options.RiskPercentageTP2 : SettingsManager.Options.RiskPercentageTP3
            },
            _ => SettingsManager.Options.RiskPercentage != 0 ? SettingsManager.Options.RiskPercentage : 1
        };
    }
    
    private static string BuildMessage(string symbol, ActionType actionType, string actionAditional, string opc, string valueWithOrder)
    {
        // Callers get an empty string when smart notifications are off.
        if (!SettingsManager.Options.UseSmartNotification)
            return string.Empty;

        return $"{UIResources.lblSmartBottyNewAction} {valueWithOrder}, {symbol}, 📜 {actionType}, {actionAditional} {opc}";
    }

    /// <summary>
    /// Drops everything up to and including the first SEPARATOR_ID_CHARACTER, so trades can be
    /// compared by signal value regardless of order. An ID without the separator is returned whole,
    /// and null or empty gives an empty string.
    /// </summary>
    private static string GetValueWithoutOrder(string messageID)
    {
        if (string.IsNullOrEmpty(messageID))
            return string.Empty;

        var index = messageID.IndexOf(SEPARATOR_ID_CHARACTER);

        return index >= 0 ? messageID[(index + 1)..] : messageID;
    }

    private static bool IsDuplicateMessage(ForexItem item)
    {
        lock (HistoricalLock)
        {
            foreach (var tx in SettingsManager.Historical.RunningsTradeList)
            {
                // Contains rather than equality lets a stored symbol with a broker suffix, such as
                // "EURUSDm", match "EURUSD".
                if (!tx.Symbol.Contains(item.Symbol))
                    continue;

                if (tx.ActionType != item.ActionType)
                    continue;

                if (GetValueWithoutOrder(tx.MessageID) != GetValueWithoutOrder(item.MessageID))
                    continue;

                var diff = item.CreationDate - tx.CreationDate;

                // A negative difference also passes, so a match within eight minutes in either
                // direction counts as a duplicate.
                if (diff.TotalMinutes <= 8)
                    return true;

            }

            return false;
        }
    }

    /// <summary>
    /// Returns null when no match is found on the image path or the fallback message lookup finds
    /// nothing; otherwise it returns an array that may be empty.
    /// </summary>
    private static ForexItem[]? GetValuesToChange(TelegramChat chat, long channelId, string SIGNAL_ID_WITH_VALUE_OBJ, bool editOrder, bool checkWhenChannelIMG, long editMessageID, out bool anyForexItems)
    {
        lock (HistoricalLock)
        {
            anyForexItems = false;

            // On the image path the edited message ID is compared with the TP1 order number.
            if (checkWhenChannelIMG)
            {
                Logger.Log("🔴 [Delete - Edit Order] 21 🔴");
                
                var _valuesToChangeList = SettingsManager.Historical.RunningsTradeList.Where(tx => tx.OrderNumberTP1 == editMessageID).ToList();

                if (_valuesToChangeList.Count == 0)
                    return null;

                return _valuesToChangeList.ToArray();

            }
            else
            {
                var _valuesToChangeList = SettingsManager.Historical.RunningsTradeList.Where(tx => tx.ChannelID == editMessageID).ToList();

                if (_valuesToChangeList.Count == 0)
                {
                    // In edit mode the message is looked up in the bot's own chat, otherwise in
                    // the channel; Result blocks until the lookup finishes.
                    var foundTask = TelegramClientManager.FindMessageByID(editOrder ? SettingsManager.Options.Bot.BotChat.ChatId : chat.ChatID, channelId);

                    var foundMessageRole = foundTask.Result;


                    if (foundMessageRole == null)
                        return null;

                    if (!editOrder)
                    {
                        // Adds the same channel header that OriginalMessage carries for channel
                        // messages, so the Contains check can match it.
                        foundMessageRole.Message = CHANNEL + "\n🌐 " + chat.Name + "\n-_-_-_-_-_-_-_-_-_-_-_-\n" + foundMessageRole.Message;
                    }

                    var result = SettingsManager.Historical.RunningsTradeList.Where(tx => tx.OriginalMessage.Contains(foundMessageRole.Message)).ToArray();

                    foreach (var foundMsg in result)
                    {
                        var similarity = StringHelper.CalculateSimilarity(foundMsg.OriginalMessage, foundMessageRole.Message);

                        // Only an exact similarity of 1.0 is accepted, which narrows the Contains
                        // matches to identical text.
                        if (similarity == 1.0)
                            _valuesToChangeList.Add(foundMsg);

                    }
                }

                // When no running trade matched, this tells the caller whether the order already
                // exists in the closed trade history.
                if (_valuesToChangeList.Count == 0)
                    anyForexItems = SettingsManager.Historical.HistoricalForexTradeTransaction.Count(tx => tx.OrderNumberTP1 == editMessageID) > 0;

                return _valuesToChangeList.ToArray();
            }
        }
    }

    private void RemoveItemFromConversationHistorical(string? idSinal, bool isRootMessage)
    {
        ConversationItem item = new ConversationItem(idSinal, isRootMessage);

        ThreadManager.InvokeOnMainThread(() =>
        {
            lock (HistoricalLock)
            {
                SettingsManager.Historical.ConversationHistorical.Add(item);

                // Trims the list to the newest 35 entries, so with 37 entries the 2 oldest are
                // removed.
                var quantity = SettingsManager.Historical.ConversationHistorical.Count - 35;

                if (quantity > 0)
                    SettingsManager.Historical.ConversationHistorical.RemoveRange(0, quantity);
            }

            SettingsManager.SaveHistorical();
        });
    }

    private void AddItemToStorage(ForexItem item)
    {
        item.TradeDate = DateTime.Now;

        // Only trades whose TP1 is still open, and whose action is not a pending-order action,
        // have their entry price refreshed; Result blocks on the lookup.
        if (item.HasTP1 && !item.TP1Finish && !WellaVo.Managers.MetaTraderManager.IsOderAction(item.ActionType))
        {
            var order = GetOrderByTicketAsync(item.OrderNumberTP1).Result;

            if (order != null)
            {
                // When the API reports an error, the price from the signal is kept.
                if (!order.ErrorFromMtApi)
                    item.SymbolValue = (decimal)order.OpenPrice;

            }
        }

        lock (HistoricalLock)
        {
            SettingsManager.Historical.RunningsTradeList.Add(item);
        }

        SettingsManager.SaveHistorical();
    }

    private void CleanHistorical()
    {
        // Clears only the closed trade history and its bound list; running trades remain.
        SettingsManager.Historical.HistoricalForexTradeTransaction.Clear();

        HistoricList.Clear();

        SettingsManager.SaveHistorical();
    }

    #endregion
}
