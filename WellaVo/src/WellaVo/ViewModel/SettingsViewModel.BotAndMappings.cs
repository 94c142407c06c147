/*
 * Holds settings-view helpers for the Telegram bot and for turning stop-trade checkboxes and
 * price-range choices into enum values. Clearing the bot wipes its stored key, disconnects it and
 * then refreshes the status, in that order. The two price-range methods map each enum value to its
 * label and back.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using static WellaVo.Settings.SettingsManager;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MtApi;
using Google.Cloud.Firestore;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using RestClientBotty;
using Bot.Resources;
using OpenAPI.Net;
using Telegram.Bot;
using FirestoreTimestamp = Google.Cloud.Firestore.Timestamp;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        private void ClearTelegramBot()
        {
            // The key is blanked on the existing object before the reference is dropped, so any
            // other holder of that same object also sees an empty key.
            if (SettingsManager.Options.Bot != null)
                SettingsManager.Options.Bot.APIKey = string.Empty;

            SettingsManager.Options.Bot = null;

            TelegramBotManager.DisconnectTelegramBot();

            // Runs last so the shown status reflects the already removed and disconnected bot.
            UpdateConnectionBotStatus();
        }

        private void InitializeTelegramBot()
        {
            // Sets the flag to its default value, marking generation as busy before the background
            // task starts.
            IsBotGenerationNotBusy = default;

            // Generation runs off the UI thread, so the busy flag is reset from the background
            // task once the bot has been created.
            // Generation runs off the UI thread; the busy flag is reset once the bot has been
            // created.
            Task.Run(CreateBotAsync);
        }

        private StopTradeAction GetSelectedStopTradeBehavior()
        {
            // Order sets precedence: if both flags are true, StopPositiveProfit wins; if neither
            // is, AlwaysStop is returned.
            if (StopTradeActionBenefit)
                return StopTradeAction.StopPositiveProfit;

            if (StopTradeActionDeficit)
                return StopTradeAction.StopNegativeProfit;

            return StopTradeAction.AlwaysStop;
        }

        private string GetPriceRangeSelectionLabel(PriceRangeSelection priceRangeSelection)
        {
            // Any unlisted enum value falls back to the left-price label.
            return priceRangeSelection switch
            {
                PriceRangeSelection.LeftPrice => Bot.Resources.UIResources.lblLeftPrice,
                PriceRangeSelection.MiddlePrice => Bot.Resources.UIResources.lblMiddlePrice,
                PriceRangeSelection.RightPrice => Bot.Resources.UIResources.lblRightPrice,
                _ => Bot.Resources.UIResources.lblLeftPrice,
            };
        }

        private PriceRangeSelection GetPriceRangeSelectionFromLabel(string label)
        {
            // A null or unknown label matches no guarded arm and yields LeftPrice. If two resource
            // labels were equal, the earlier arm would win.
            return label switch
            {
                string x when x == Bot.Resources.UIResources.lblLeftPrice => PriceRangeSelection.LeftPrice,
                string x when x == Bot.Resources.UIResources.lblMiddlePrice => PriceRangeSelection.MiddlePrice,
                string x when x == Bot.Resources.UIResources.lblRightPrice => PriceRangeSelection.RightPrice,
                _ => PriceRangeSelection.LeftPrice,
            };
        }
    }
}
