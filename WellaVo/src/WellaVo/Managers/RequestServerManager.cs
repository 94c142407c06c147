/*
 * Wraps the app's server API in static async calls. Each call posts or gets a model through a REST
 * client and replaces a null reply with a NotOk entity, so callers can check Result instead of
 * testing for null. Most calls use the shared App.RestClient. Account info uses a client from
 * RestClient.InitializeV2, and broker aliases use a new client on the release base URL. The
 * licence calls share state with CredentialManager (app id and licence id), the settings options
 * and LicenseManager, which ApplyLicense fills only after RegisterLicense answers Ok. Parsing,
 * pair values and the parameterless licence check reach the server only once
 * GetLicenseInfo(LicenseModel) has stored both ids.
 */
using WellaVo.Utils;
using RestClientBotty;
using RestClientBotty.Model;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RestClientIxtario;

namespace WellaVo.Managers
{
    public static class RequestServerManager
    {
        /// <summary>
        /// Posts the licence to the premium-data route; a null reply from the client becomes a
        /// NotOk entity carrying the generic server-error message, the fallback most wrappers here
        /// use.
        /// </summary>
        public async static Task<InfoDataEntity<PremiumLinksV2[]>> GetPremiumData(LicenseModel license)
        {
            InfoDataEntity<PremiumLinksV2[]> data = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<PremiumLinksV2[]>>(Const.GET_PREMIUM_DATA_V3, license);
            return data ?? (new InfoDataEntity<PremiumLinksV2[]>(Result.NotOk, "Internal server error..."));
        }
        public async static Task<SaveInfoEntity> PostBottyPremiumRating(RatingPremium rating)
        {
            // Uses the non-generic PostRequestAsync overload, whose reply is typed as
            // SaveInfoEntity; a null reply becomes NotOk with the server-error message.
            SaveInfoEntity data = await App.RestClient.PostRequestAsync(Const.POST_BOTTY_PREMIUM_RATING, rating);
            return data ?? new InfoDataEntity<PremiumLinks>(Result.NotOk, "Internal server error...");
        }
        public async static Task<InfoDataEntity<ForexItemModel>> GetForexItemParsedAsync(string message, Model.TelegramChat chat)
        {
            // Parsing needs both the app id and the licence id from the credential store; if either
            // is missing, the server is never called and the result is InvalidLicense.
            if (!CredentialManager.TryGetPassword(Const.APP_ID, out string appId) || !CredentialManager.TryGetPassword(Const.LICENSE_ID, out string licenseId))
                return new InfoDataEntity<ForexItemModel>(Result.InvalidLicense);
            // The request combines the message text, the ids read above and the current trading
            // options; a null chat sends the default NotFoundAction and an empty channel name, so
            // text not tied to a chat can still be parsed. IsBotty is set on every parse request.
            MessageModel item = new()
            {
                Message = message,
                NotFoundAction = chat == null ? default : chat.IsNotFoundAction,
                License = new LicenseModel { AppID = appId, License = licenseId, LastUsageBroker = Settings.SettingsManager.Options.BrokerName },
                UseSmartPendingOrders = Settings.SettingsManager.Options.SmartPendingOrders,
                ChannelName = chat == null ? string.Empty : chat.Name,
                AlwaysTakeLastTP = Settings.SettingsManager.Options.AlwaysTakeLastTP,
                ReplaceTP3ByLastTP = Settings.SettingsManager.Options.ReplaceTP3ByLast,
                IsSyntheticBroker = MetaTraderManager.IsSyntheticBroker,
                IsBotty = true
            };
            // A null reply maps to NotOk without a message text.
            InfoDataEntity<ForexItemModel>? data = await App.RestClient.PostRequestAsync<MessageModel, InfoDataEntity<ForexItemModel>>(Const.PARSE_MESSAGE, item);
            return data ?? (new InfoDataEntity<ForexItemModel>(Result.NotOk));
        }
        public async static Task<InfoDataEntity<ImageItemModel>> TryGetTextFromImage(ImageItemModel image)
        {
            // The route sends and returns the same model type, so callers read the server's result
            // from the reply's Data, not from the object they passed in.
            InfoDataEntity<ImageItemModel>? data = await App.RestClient.PostRequestAsync<ImageItemModel, InfoDataEntity<ImageItemModel>>(Const.GET_TEXT_FROM_IMAGE, image);
            return data ?? (new InfoDataEntity<ImageItemModel>(Result.NotOk));
        }
        public async static Task<InfoDataEntity<ForexItemLotModel>> GetForexItemLotsAsync(ForexItemLotModel model)
        {
            // Same pattern as the image call: the lot model goes out and the server's version
            // comes back in Data.
            InfoDataEntity<ForexItemLotModel>? item = await App.RestClient.PostRequestAsync<ForexItemLotModel, InfoDataEntity<ForexItemLotModel>>(Const.GET_LOTS_V4, model);
            return item ?? (new InfoDataEntity<ForexItemLotModel>(Result.NotOk));
        }
        public async static Task<InfoDataEntity<LicenseModel>> IsRegistered(LicenseModel license)
        {
            // Only reports the registration status; unlike GetLicenseInfo it neither reads nor
            // writes the credential store or LicenseManager.
            InfoDataEntity<LicenseModel>? data = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<LicenseModel>>(Const.IS_REGISTER_V2, license);
            return data ?? (new InfoDataEntity<LicenseModel>(Result.NotOk, "Internal server error..."));
        }
        public async static Task<InfoDataEntity<MyAccountModel>> GetMyAccount(LicenseModel license)
        {
            // Takes its client from RestClient.InitializeV2() instead of App.RestClient, so this
            // request uses whatever base address and setup that factory gives.
            InfoDataEntity<MyAccountModel>? data = await RestClient.InitializeV2().PostRequestAsync<LicenseModel, InfoDataEntity<MyAccountModel>>(Const.GET_ACCOUNT_INFO, license);
            return data ?? (new InfoDataEntity<MyAccountModel>(Result.NotOk, "Internal server error..."));
        }
        public async static Task<InfoDataEntity<LicenseModel>> GetLicenseInfo()
        {
            // The check uses the ids stored at registration; without them no request is sent. It asks
            // the registration route, which answers Ok as its readers expect; IsRegistered's route
            // answers Settings' codes (Registered, Trial...).
            if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out string license) || !CredentialManager.TryGetPassword(Const.APP_ID, out string appId))
                return new InfoDataEntity<LicenseModel>(Result.InvalidLicense);
            // The e-mail comes from the saved UserIdentity and is sent as null when no identity
            // has been saved yet.
            InfoDataEntity<LicenseModel> data = await RegisterLicense(new LicenseModel { License = license, AppID = appId, Email = Settings.SettingsManager.Options.UserIdentity?.Email });
            // Only an Ok reply updates LicenseManager; any other result leaves the previous
            // licence state in place and is still returned to the caller.
            if (data.Result == Result.Ok) ApplyLicense(data.Data);
            return data;
        }
        public async static Task<InfoDataEntity<LicenseModel>> GetLicenseInfo(LicenseModel license)
        {
            // A new installation gets its app id here; both ids are stored only once the server
            // accepts the licence.
            if (!CredentialManager.TryGetPassword(Const.APP_ID, out string appId)) appId = Guid.NewGuid().ToString("N");
            // The caller's model is changed in place, so its AppID is set after this call returns.
            license.AppID = appId;
            InfoDataEntity<LicenseModel> data = await RegisterLicense(license);
            if (data.Result != Result.Ok) return data;
            CredentialManager.TryStorePassword(Const.LICENSE_ID, license.License);
            CredentialManager.TryStorePassword(Const.APP_ID, appId);
            // The e-mail and the server's user name are kept for the unregister, registration and
            // support forms; the key itself stays in the credential store.
            Settings.SettingsManager.Options.UserIdentity = new LicenseModel { Email = license.Email, Username = data.Data?.Username };
            // Saving persists the identity so the parameterless GetLicenseInfo can send the same
            // e-mail on later checks.
            Settings.SettingsManager.SaveSettings();
            // LicenseManager is updated last, after the ids and the identity have been stored.
            ApplyLicense(data.Data);
            return data;
        }
        /// <summary>
        /// Copies the reply's expiry date, premium flag, broker and IsDalnoVel flag into
        /// LicenseManager's static state; a null Data leaves that state unchanged.
        /// </summary>
        private static void ApplyLicense(LicenseModel license)
        {
            if (license == null) return;
            LicenseManager.ExpirationDate = license.ExpirationDate;
            LicenseManager.IsPremium = license.IsPremium;
            LicenseManager.BrokerPremium = license.Broker;
            LicenseManager.IsDalnoVel = license.IsDalnoVel;
        }
        public async static Task<InfoDataEntity<LicenseModel>> RegisterLicense(LicenseModel license)
        {
            // Both GetLicenseInfo overloads go through this route, for a first registration as
            // well as for a later check; a null reply becomes NotOk with the server-error message.
            InfoDataEntity<LicenseModel>? data = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<LicenseModel>>(Const.REGISTER_LICENSE_V2, license);
            return data ?? (new InfoDataEntity<LicenseModel>(Result.NotOk, "Internal server error..."));
        }
        public async static Task<SaveInfoEntity> ForceUnregisterLicense(LicenseModel license)
        {
            // The forced and the plain unregister differ only in route; neither clears the
            // credential store or LicenseManager here.
            SaveInfoEntity? data = await App.RestClient.PostRequestAsync(Const.FORCE_UNREGISTER_LICENSE, license);
            return data ?? (new SaveInfoEntity(Result.NotOk, "Internal server error..."));
        }
        public async static Task<SaveInfoEntity> UnregisterLicense(LicenseModel license)
        {
            SaveInfoEntity? data = await App.RestClient.PostRequestAsync(Const.UNREGISTER_LICENSE, license);
            return data ?? (new SaveInfoEntity(Result.NotOk, "Internal server error..."));
        }
        public static SaveInfoEntity SendMessageToSupport(SupportMessageModel supportMessagModel)
        {
            // Unlike the other calls this one is synchronous: .Result blocks the calling thread
            // until the POST finishes and rethrows a faulted task's exception wrapped in an
            // AggregateException.
            SaveInfoEntity? data = App.RestClient.PostRequestAsync(Const.SEND_MESSAGE_TO_SUPPORT, supportMessagModel).Result;
            return data ?? (new SaveInfoEntity(Result.NotOk, "Internal server error..."));
        }
        public async static Task<InfoDataEntity<string>> GetBrokerUrl(bool isMt4)
        {
            // The flag picks the MT4 or MT5 route; both are GET requests whose URL string arrives
            // in Data.
            string url = isMt4 ? Const.GET_MT4_BROKER_URL : Const.GET_MT5_BROKER_URL;
            InfoDataEntity<string>? data = await App.RestClient.GetInfoDataRequestAsync<string>(url);
            return data ?? (new InfoDataEntity<string>(Result.NotOk, "Internal server error..."));
        }
        
        public async static Task<decimal> GetPairValueFromServer(string quoteSymbol, string baseSymbol)
        {
            // These constants are the credential-store keys under which the licence and app id
            // were saved, not the ids themselves.
            string? licId = Utils.Const.LICENSE_ID;
            string? appId = Utils.Const.APP_ID;
            if (!CredentialManager.TryGetPassword(licId, out string license) || !CredentialManager.TryGetPassword(appId, out string appid))
                return 0;
            // The symbols travel in fields of the licence model: for quoteSymbol "USD" and
            // baseSymbol "JPY", Email carries "USD" and TransactionID carries "JPY".
            InfoDataEntity<decimal> data = await GetPairValue(new LicenseModel
            {
                License = license,
                AppID = appid,
                Email = quoteSymbol,
                TransactionID = baseSymbol
            });
            // Missing credentials, a NotOk reply and a null client reply all end as 0 here, so
            // callers get a plain decimal with no error detail.
            return data.Result == Result.Ok ? data.Data : 0;
        }
        public async static Task<InfoDataEntity<decimal>> GetPairValue(LicenseModel license)
        {
            InfoDataEntity<decimal> data = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<decimal>>(Const.GET_PAIR_VALUE, license);
            return data ?? (new InfoDataEntity<decimal>(Result.NotOk, "Internal server error..."));
        }
        public async static Task<InfoDataEntity<BrokerListData>> GetSpecificBrokerAlias(BrokerAliasLicenseData data)
        {
            try
            {
                // Any exception from creating the client or sending the request is caught and
                // turned into NotOk, so this call reports failures only through Result.
                InfoDataEntity<BrokerListData>? res
                    = await new RestClient(Const.BASE_URL_RELEASE).PostRequestAsync<BrokerAliasLicenseData, InfoDataEntity<BrokerListData>>
                    (Const.GET_BROKER_ALIASES_V2, data);
                return res ?? (new InfoDataEntity<BrokerListData>(Result.NotOk));
            }
            catch (Exception)
            {
            }
            return new InfoDataEntity<BrokerListData>(Result.NotOk);
        }
        public async static Task<InfoDataEntity<int>> GetConstCount()
        {
            // The constants count, version and list come from three separate GET routes, and a
            // null reply gives NotOk without a message.
            InfoDataEntity<int>? data = await App.RestClient.GetInfoDataRequestAsync<int>(Const.GET_CONSTS_COUNT_V6);
            return data ?? (new InfoDataEntity<int>(Result.NotOk));
        }
        public async static Task<InfoDataEntity<string>> GetConstsVersion()
        {
            InfoDataEntity<string>? data = await App.RestClient.GetInfoDataRequestAsync<string>(Const.GET_CONSTS_VERSION_V7);
            return data ?? (new InfoDataEntity<string>(Result.NotOk));
        }
        public async static Task<InfoDataEntity<Dictionary<ConstType, List<string>>>> GetConstList()
        {
            InfoDataEntity<Dictionary<ConstType, List<string>>>? data = await App.RestClient.GetInfoDataRequestAsync<Dictionary<ConstType, List<string>>>(Const.GET_CONSTS_V6);
            return data ?? (new InfoDataEntity<Dictionary<ConstType, List<string>>>(Result.NotOk));
        }
        public async static Task<InfoDataEntity<bool>> GetHealth()
        {
            InfoDataEntity<bool>? data = await App.RestClient.GetInfoDataRequestAsync<bool>(Const.HEALTHY);
            // The fallback passes false together with NotOk, so a health check with no reply
            // carries a false value.
            return data ?? (new InfoDataEntity<bool>(false, Result.NotOk));
        }
        public async static Task<InfoDataEntity<EconomicCalendarModel[]>> GetEconomicCalendar(LicenseModel license)
        {
            // Posts the licence to the calendar route; a null reply becomes NotOk with the
            // server-error message.
            InfoDataEntity<EconomicCalendarModel[]>? data = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<EconomicCalendarModel[]>>(Const.GET_ECONOMIC_CALENDAR_V2, license);
            return data ?? (new InfoDataEntity<EconomicCalendarModel[]>(Result.NotOk, "Internal server error..."));
        }
    }
}
