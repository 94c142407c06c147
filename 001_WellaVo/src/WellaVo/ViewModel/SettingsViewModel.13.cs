using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.View;
using WellaVo.Services;
using WellaVo.Settings;
using static WellaVo.Settings.SettingsManager;
using System.Collections.Generic;
using WellaVo.Managers.Users;
using System.Linq;
using Newtonsoft.Json;
using MtApi;
using Rebex.Net;
using WellaVo.ViewModel.Controls;
using WellaVo.ViewModel.Windows;
using MetaTrader5Api;
using WellaVo.Utilities;
using WellaVo.RestApi.Interfaces;
using Google.Cloud.Firestore;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using RestClientBotty;
using Bot.Resources;
using WellaVo.BusinessLogic;
using WellaVo.BusinessLogic.Authentication;
using WellaVo.BusinessLogic.Authentication.Models;
using WellaVo.BusinessLogic.FCM;
using WellaVo.BusinessLogic.Subscriptions;
using WellaVo.BusinessLogic.Threads.SignalRConnector;
using WellaVo.BusinessLogic.Webhook;
using OpenAPI.Net;
using Telegram.Bot;
using FirestoreTimestamp = Google.Cloud.Firestore.Timestamp;
using WellaVo.BusinessLogic.MongoDBHandler;
using WellaVo.BusinessLogic.Behavior.BotBehavior.Implementation;
using WellaVo.BusinessLogic.Behavior.StopLossBehavior.Implementation;
using WellaVo.RestApi.Handlers.RestHandling;
using WellaVo.Startup;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        private void SaveSettings()
        {
            // Blanks the key on the existing bot object before Options drops its reference;
            // skipped when no bot is stored.
            if (Options.Bot != null)
                Options.Bot.APIKey = string.Empty;

            Options.Bot = null;

            // The current connection is closed before reconnecting.
            TelegramBotManager.DisconnectTelegramBot();

            ReconnectTelegramBot();
        }

        private void InitializeTelegramBot()
        {
            IsBotGenerationNotBusy = default;

            // Generation runs off the UI thread, so the busy flag is reset from the background
            // task once the bot has been created.
            Task.Run(function: async () =>
            {
                // Only broadcast bots get the expected symbol names; a missing bot or plugin
                // counts as not broadcast.
                bool shouldPassSymbols =
                    Self.SelectedBotToUse is not null 
                    && Self.SelectedBotToUse?.Plugin?.IsBroadcastBot is true;

                if (!shouldPassSymbols)
                {
                    BotSettings defaultBotSettings = new();

                    await defaultBotSettings.InitializeTelegramBot();

                    IsBotGenerationNotBusy = true;

                    return;
                }

                IAsyncEnumerable<string> symbolsEnumerator = Self.SelectedBotToUse.Plugin.GetExpectedSymbolNames();

                // The whole async sequence is read before the bot is created, so an empty sequence
                // still passes an empty list.
                List<string> symbols = await symbolsEnumerator.ToListAsync();

                BotSettings botSettings = new();

                await botSettings.InitializeTelegramBot(symbols: symbols);

                IsBotGenerationNotBusy = true;
            });
        }

        private StopTradeAction GetSelectedStopTradeBehavior()
        {
            // Benefit wins if both flags are set; with neither set, both benefit and deficit
            // apply.
            if (StopTradeActionBenefit)
                return StopTradeAction.Benefit;

            if (StopTradeActionDeficit)
                return StopTradeAction.Deficit;

            return StopTradeAction.BenefitDeficit;
        }

        /// <summary>
        /// Unknown values fall back to the left price label.
        /// </summary>
        private string GetPriceRangeSelectionLabel(PriceRangeSelection priceRangeSelection)
        {
            return priceRangeSelection switch
            {
                PriceRangeSelection.LeftPrice => Bot.Resources.UIResources.lblLeftPrice,
                PriceRangeSelection.MiddlePrice => Bot.Resources.UIResources.lblMiddlePrice,
                PriceRangeSelection.RightPrice => Bot.Resources.UIResources.lblRightPrice,
                _ => Bot.Resources.UIResources.lblLeftPrice,
            };
        }

        /// <summary>
        /// Exact string match against the current resource labels; any other text, including null,
        /// maps to LeftPrice.
        /// </summary>
        private PriceRangeSelection GetPriceRangeSelectionFromLabel(string label)
        {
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
