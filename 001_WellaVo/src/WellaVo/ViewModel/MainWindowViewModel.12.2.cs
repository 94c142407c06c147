using System.ComponentModel;
using Bot.Resources;
using WellaVo.Model;
using WellaVo.Services;
using WellaVo.Settings;
using MetatraderApi;
using WellaVo.Managers;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
    public async Task SetWindowTitle(Bid bid, bool isCalledFromMethod = false)
    {
        var brokerName = WellaVo.Settings.SettingsManager.Options.Bot.BrokerName;
        // A broker name in the settings takes precedence; the terminal is asked only when that
        // setting is blank or whitespace.
        if (string.IsNullOrWhiteSpace(brokerName))
            brokerName = MetatraderApi.MetaTraderManager.GetTradingBroker();
        Title = UIResources.TitleDefault + " - " + brokerName;
    }

    private void ApplyBrokerSpreadOverride(ForexItem forexItem)
    {
        var delegateType = SettingsManager.Options.BrokerSpreadOverrideType;
        var delegateValue = SettingsManager.Options.BrokerSpreadOverrideValue;

        var brokerBid = MetatraderApi.MetaTraderManager.GetBid(forexItem.SymbolOrAlias);
        var brokerAsk = MetatraderApi.MetaTraderManager.GetAsk(forexItem.SymbolOrAlias);

        decimal newBid = 0;
        decimal newAsk = 0;

        var brokerSpread = MetatraderManager.GetBrokerSpread(forexItem.SymbolOrAlias, forexItem.ActionType);
        var brokerSpreadNormalized = BrokerSpreadUtils.NormalizeSpread(forexItem.SymbolOrAlias, brokerSpread);

        // In Add mode the broker spread is stacked on top of the configured value on one side
        // only: for a Sell it goes on the ask, for a Buy on the bid. With an override of 2 and a
        // normalized spread of 1, a Sell adds 2 to the bid and 3 to the ask.
        if (delegateType == BrokerSpreadOverrideType.Add)
        {
            if (forexItem.ActionType == RestClientBotty.ActionType.Sell)
            {
                newBid = BrokerSpreadUtils.AddToBid(forexItem.SymbolOrAlias, brokerBid, delegateValue, forexItem.ActionType);
                newAsk = BrokerSpreadUtils.AddToAsk(forexItem.SymbolOrAlias, brokerAsk, delegateValue + brokerSpreadNormalized, forexItem.ActionType);
            }

            if (forexItem.ActionType == RestClientBotty.ActionType.Buy)
            {
                newBid = BrokerSpreadUtils.AddToBid(forexItem.SymbolOrAlias, brokerBid, delegateValue + brokerSpreadNormalized, forexItem.ActionType);
                newAsk = BrokerSpreadUtils.AddToAsk(forexItem.SymbolOrAlias, brokerAsk, delegateValue, forexItem.ActionType);
            }
        }

        // In Set mode the configured value becomes the price itself, and the normalized broker
        // spread is added to the opposite side in the same pattern as Add mode.
        if (delegateType == BrokerSpreadOverrideType.Set)
        {
            if (forexItem.ActionType == RestClientBotty.ActionType.Sell)
            {
                newBid = delegateValue;
                newAsk = delegateValue + brokerSpreadNormalized;
            }

            if (forexItem.ActionType == RestClientBotty.ActionType.Buy)
            {
                newBid = delegateValue + brokerSpreadNormalized;
                newAsk = delegateValue;
            }
        }

        // Both prices must come out positive before they are pushed to the terminal; with an
        // unrecognised override type or an action that is neither Sell nor Buy they stay at zero,
        // so the terminal keeps its own bid and ask and no chat message goes out.
        if (newBid > 0 && newAsk > 0)
        {
            MetatraderApi.MetaTraderManager.SetBid(forexItem.SymbolOrAlias, newBid);
            MetatraderApi.MetaTraderManager.SetAsk(forexItem.SymbolOrAlias, newAsk);

            var message = string.Format(UIResources.lblBrokerSpreadApplied, delegateValue);
            // Wait blocks until the chat message has been sent, so this method does not return
            // before the terminal and the chat have both been updated.
            Sendmessagetousers(message, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }

        // Any exception from the lot queries is swallowed, so the spread override above is never
        // undone by a failure here.
        try
        {
            var minLot = MetatraderApi.MetaTraderManager.GetMinLot(forexItem.SymbolOrAlias);
            var stepLot = MetatraderApi.MetaTraderManager.GetBrokerPairLotStep(forexItem.SymbolOrAlias);
            // The notice is sent only when a spread exists, the minimum lot is exactly 0.01, 0.1
            // or 1.0, and the lot step differs from it.
            if (brokerSpreadNormalized > 0 && (minLot == 0.01 || minLot == 0.1 || minLot == 1.0) && stepLot != minLot)
            {
                Sendmessagetousers(UIResources.lblSmartLaunchApplied, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }

    private void ApplyDynamicLotSize(ForexItem forexItem, ref MetatraderOrder orderRest, RestClientBotty.ActionType action)
    {
        var profitMode = MetatraderApi.MetaTraderManager.GetProfitCalculationMode(forexItem.SymbolOrAlias);

        var maxLot = MetatraderApi.MetaTraderManager.GetMaximumLot(forexItem.SymbolOrAlias);
        var tickSize = MetatraderApi.MetaTraderManager.GetTickSize(forexItem.SymbolOrAlias);
        var tickValue = MetatraderApi.MetaTraderManager.GetTickValue(forexItem.SymbolOrAlias);
    }

    private void ApplySLAndTPOverride(ForexItem forexItem, ref MetatraderOrder orderRest)
    {
        var slSize = forexItem.SLSize;
        var tpSize = forexItem.TPSize;

        var OverrideTPPipsValue = SettingsManager.Options.OverrideTPPipsValue;
        var OverrideSLPipsValue = SettingsManager.Options.OverrideSLPipsValue;
        var OverrideTPPipsValueDecimal = Convert.ToDecimal(OverrideTPPipsValue);
        var OverrideSLPipsValueDecimal = Convert.ToDecimal(OverrideSLPipsValue);
        var forexItemMessageId = forexItem.MessageID;

        // Zero and negative values both mean the override is off.
        if (OverrideTPPipsValue != 0 && OverrideTPPipsValue > 0)
        {
            forexItem.TPSize = OverrideTPPipsValueDecimal;

            // The stored record is updated only when the observer next emits a list. It is looked
            // up by message id because the item may not have a ticket yet, and a missing record is
            // skipped without error.
            Observer
             .Subscribe(async forexItems =>
             {
                 var forexItemDb = forexItems.FirstOrDefault(a => a.MessageID == forexItemMessageId);

                 if (forexItemDb == null)
                     return;

                 forexItemDb.TPSize = OverrideTPPipsValueDecimal;
                 await _repository.UpdateAsync(forexItemDb);
             });

            // slSize and tpSize were captured before the override, so the message reports the old
            // sizes next to the new value.
            var message = string.Format(UIResources.lblOverrideTPApplied, OverrideTPPipsValue, slSize, tpSize);
            Sendmessagetousers(message, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }

        if (OverrideSLPipsValue != 0 && OverrideSLPipsValue > 0)
        {
            forexItem.SLSize = OverrideSLPipsValueDecimal;

            Observer
                .Subscribe(async forexItems =>
                 {
                     var forexItemDb = forexItems.FirstOrDefault(a => a.MessageID == forexItemMessageId);

                     if (forexItemDb == null)
                         return;

                     forexItemDb.SLSize = OverrideSLPipsValueDecimal;
                     await _repository.UpdateAsync(forexItemDb);
                 });

            var message = string.Format(UIResources.lblOverrideSLApplied, OverrideSLPipsValue, slSize, tpSize);
            Sendmessagetousers(message, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }
    }
    private void ApplyMaxSLSizeOverride(ForexItem forexItem, ref MetatraderOrder orderRest)
    {
        var maxSl = SettingsManager.Options.MaxSLSize;
        var slSize = forexItem.SLSize;
        var tpSize = forexItem.TPSize;


        // Unlike the TP/SL override, this leaves the in-memory SLSize unchanged and changes only
        // the stored record, which is matched by ticket id.
        if (maxSl != 0 && maxSl > 0)
        {

            Observer
                .Subscribe(async forexItems =>
                {
                    var forexItemDb = forexItems.FirstOrDefault(a => a.TicketID == forexItem.TicketID);

                    if (forexItemDb == null)
                        return;

                    forexItemDb.SLSize = maxSl;
                    await _repository.UpdateAsync(forexItemDb);
                });

            var message = string.Format(UIResources.lblMaxSLApplied, maxSl, slSize, tpSize);
            Sendmessagetousers(message, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }
    }
    private void ApplyMinSLSizeOverride(ForexItem forexItem, ref MetatraderOrder orderRest)
    {
        var minSL = SettingsManager.Options.MinSLSize;
        var slSize = forexItem.SLSize;
        var tpSize = forexItem.TPSize;

        // Zero or a negative value disables this. The stored SLSize is set to minSL outright,
        // whether it was larger or smaller before.
        if (minSL != 0 && minSL > 0)
        {

            Observer
                .Subscribe(async forexItems =>
                {
                    var forexItemDb = forexItems.FirstOrDefault(a => a.TicketID == forexItem.TicketID);

                    if (forexItemDb == null)
                        return;

                    forexItemDb.SLSize = minSL;
                    await _repository.UpdateAsync(forexItemDb);
                });

            var message = string.Format(UIResources.lblMinSLApplied, minSL, slSize, tpSize);
            Sendmessagetousers(message, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }
    }

    public async Task Sendmessagetousers(string message, long chatId, long messageId = 0)
    {
        // The text goes to the local output first, so it still shows there if the chat send fails.
        WriteTextToOutput(message, true);
        await TelegramBotManager.SendTextMessageAsync(chatId, message);
    }
}
