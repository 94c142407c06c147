/*
 * Gathers application-wide values in one static class: request names sent to the server, bot
 * command keywords, currency codes, file extensions, per-broker host and install tables, and index
 * symbol aliases. Most are fixed at compile time or readonly. GetSpecificConst adds a
 * server-backed cache of string lists keyed by ConstType. Each call first blocks on a request for
 * the server's total item count, and downloads the whole dictionary again only when that total
 * differs from what the cache holds. Callers then read their list from the shared static cache.
 */
using WellaVo.Helpers;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Properties;
using RestClientBotty;
using System;
using System.Collections.Generic;

namespace WellaVo.Utils
{
    public class Const
    {
        #region Constant
        /// <summary>
        /// An empty array, so any membership check against it finds nothing until the field's
        /// contents change.
        /// </summary>
        public static readonly long[] AvailablaChatID = Array.Empty<long>();
        public const string PRODUCT_NAME = "Harbor Pips Bot";
        public const string WINDOW_TITLE = "Harbor Pips Bot: ";
        public static readonly string GET_UPDATES = "Get_updates";
        public static readonly string GET_PREMIUM_DATA = "Get_premium_data";
        public static string GET_PREMIUM_DATA_V2 = "Get_premium_data_v2";
        public static string POST_BOTTY_PREMIUM_RATING = "Post_botty_premium_rating";
        public static readonly string AUTHOR = "Harbor Pips";
        public static readonly string CHANNEL = "Harbor Pips";
        public static readonly string GET_LOTS_MY_BOT = "Get_lots_my_bot";
        public static readonly string GET_LOTS_V4 = "Get_lots_v4";
        public static readonly string GET_TEXT_FROM_IMAGE = "Image";
        /// <summary>
        /// Outer key is the broker and inner key is the platform. Each broker here has a single
        /// platform, so asking for the other one misses in the inner dictionary. The URLs carry
        /// literal &lt;LOGIN&gt; and &lt;PASSWORD&gt; tokens where account values belong.
        /// </summary>
        public static Dictionary<Broker, Dictionary<Metatrader, string>> BrokerDownloadList = new Dictionary<Broker, Dictionary<Metatrader, string>>
        {
            {
                Broker.FUNDED_NEXT, new Dictionary<Metatrader, string>
                {
                    { Metatrader.MT4, "https://mt-client.fundednext.com/web/fundednext/install?brokerIP=mt-demo-server-01.fundednext.com&brokerPort=443&brookerName=FundedNext_Futures-Demo&login=<LOGIN>&password=<PASSWORD>&shortName=fundednext&type=web" }
                }
            },
            {
                Broker.FUNDED_NEXT_FUTUR, new Dictionary<Metatrader, string>
                {
                    { Metatrader.MT5, "https://mt-client.fundednext.com/web/fundednext/install?brokerIP=mt-demo-server-02.fundednext.com&brokerPort=443&brookerName=FundedNext_Futures-Demo&login=<LOGIN>&password=<PASSWORD>&shortName=fundednext&type=web" }
                }
            }
        };
        /// <summary>
        /// The English and French VPS links differ only in the lang query value.
        /// </summary>
        public static readonly string VPS_TUTO_EN = "https://brokerages.pipspeed.com/vps-800-plans-promo?currency=USD&lang=ENG";
        public static readonly string VPS_TUTO_FR = "https://brokerages.pipspeed.com/vps-800-plans-promo?currency=USD&lang=FRA";
        public static readonly string ROADMAP_BLOG_FR = "https://discord.gg/harborpips";
        public static readonly string ROADMAP_BLOG_EN = "https://discord.gg/harborpips";


        public static readonly string IS_REGISTER_V2 = "Is_register_v2";
        public static readonly string GET_ACCOUNT_INFO = "Get_account_info";
        public static readonly string MESSAGE_ID = "MessageId";
        /// <summary>
        /// Kept as a string, matching the brokerPort value written into the install URLs.
        /// </summary>
        public static readonly string MT4_DEFAULT_PORT = "443";
        public static readonly string PARSE_MESSAGE = "Parse_Message";
        public static readonly string REGISTER_LICENSE_V2 = "Register_license_v2";
        public static readonly string REPLY_TO_MESSAGE_ID = "ReplyToMessageId";
        public static readonly string GET_MT4_BROKER_URL = "https://my.harborpips.example/mt4";
        public static readonly string GET_MT5_BROKER_URL = "https://my.harborpips.example/mt5";
        public static readonly string GET_LOTS = "Get_lots";
        /// <summary>
        /// Legacy tables map a broker to a host only. One broker key appears in both legacy tables
        /// but in neither tuple table below, so lookups for it succeed only here.
        /// </summary>
        public static Dictionary<Broker, string> BrokerListMT4Legacy = new()
        {
            {Broker.FTMO, "35.157.59.17" },
            {Broker.FUNDED_NEXT, "mt-demo-server-01.fundednext.com" },
            {Broker.FUNDED_NEXT_FUTUR, "mt-demo-server-02.fundednext.com" },
        };
        public static Dictionary<Broker, string> BrokerListMT5Legacy = new()
        {
            {Broker.FTMO, "184.172.201.133" },
            {Broker.FUNDED_NEXT, "mt-demo-server-01.fundednext.com" },
            {Broker.FUNDED_NEXT_FUTUR, "mt-demo-server-02.fundednext.com" },
        };
        /// <summary>
        /// <Broker, (Server name, host)>
        /// </summary>
        public static Dictionary<Broker, (string, string)> BrokerListMT4 = new()
        {
            {Broker.FUNDED_NEXT, ("FundedNext_Futures-Demo","mt-demo-server-01.fundednext.com")},
            {Broker.FUNDED_NEXT_FUTUR, ("FundedNext_Futures-Demo", "mt-demo-server-02.fundednext.com")},
        };
        /// <summary>
        /// Same shape as BrokerListMT4: Item1 is the server name and Item2 the host. Both brokers
        /// share one server name and differ only by host.
        /// </summary>
        public static Dictionary<Broker, (string, string)> BrokerListMT5 = new()
        {
            {Broker.FUNDED_NEXT, ("FundedNext_Futures-Demo", "mt-demo-server-01.fundednext.com")},
            {Broker.FUNDED_NEXT_FUTUR, ("FundedNext_Futures-Demo", "mt-demo-server-02.fundednext.com")},
        };


        public static readonly string APP_ID = "<APP_ID>";
        public const string AUD = "AUD";
        public static readonly int UNIQUE_PAIR_PER_TRADE_ERROR = 420349;
        public static readonly string BOT_COMMAND_CLEAR_CONVERSATION = "Clear_conversation";
        public static readonly string BOT_COMMAND_CLEAR_PENDING_ORDERS = "Clear_pending_orders";
        public static readonly string BOT_COMMAND_CONFIRM = "Confirm";
        public static readonly string BOT_COMMAND_DEVELOPPER_OFF = "Developper_off";
        public static readonly string BOT_COMMAND_LEGACY = "Legacy";
        public static readonly string BOT_COMMAND_DEVELOPPER_ON = "Developper_on";
        public static readonly string BOT_COMMAND_GET_PENDING_ORDERS = "Get_pending_orders";
        public static readonly string BOT_COMMAND_HELP = "Help";
        public static readonly string BOT_COMMAND_CLOSE_ALL = "Close_all";
        public static readonly string BOT_COMMAND_CLOSE_ALL_ALL = "All";
        public static readonly string BOT_COMMAND_CLOSE_ALL_NEGATIVE = "Negative";
        public static readonly string BOT_COMMAND_CLOSE_ALL_POSITIVE = "Positive";
        public static readonly string BOT_COMMAND_CLOSE_ALL_PENDING = "Pending";
        public static readonly string BOT_COMMAND_CLOSE_ALL_OPEN = "Open";
        public static readonly string GET_ECONOMIC_CALENDAR_V2 = "Get_economic_calendar_v2";
        public static readonly string BOT_COMMAND_OFF = "Off";
        public static readonly string BOT_COMMAND_ON = "On";
        public static readonly string BOT_COMMAND_TEST = "Test";
        public const string CAD = "CAD";
        public const string CHF = "CHF";
        public const string EUR = "EUR";
        public static readonly string EXTENSION_EXE = ".exe";
        public static readonly string EXTENSION_HTML = ".html";
        public static readonly string EXTENSION_PDF = ".pdf";
        public static readonly string EXTENSION_ZIP = ".zip";
        public static readonly string FORCE_UNREGISTER_LICENSE = "Force_unregister_license";
        public const string GBP = "GBP";
        public static readonly string GET_CONSTS_V6 = "Get_consts_v6";
        /// <summary>
        /// Unlike GET_CONSTS_V6, this is a compile-time const and carries a leading slash, so it is
        /// copied into callers as a path fragment.
        /// </summary>
        public const string GET_CONSTS_COUNT_V6 = "/get_consts_count_v6";
        public static readonly string HEALTHY = "Healthy";
        public static readonly string LICENSE_ID = "LicenseID";
        public static readonly string METATRADER_PASS = "MetatraderPass";
        /// <summary>
        /// Compile-time display names, usable in switch cases and attributes, unlike the readonly
        /// fields.
        /// </summary>
        public const string MT4 = "Metatrader 4";
        public const string MT5 = "Metatrader 5";
        public static readonly string SEND_MESSAGE_TO_SUPPORT = "Send_message_to_support";
        public static readonly string GET_PAIR_VALUE = "Get_pair_value";
        public static readonly string UNREGISTER_LICENSE = "Unregister_license";
        public const string USD = "USD";
        #endregion
        /// <summary>
        /// Maps a generic index name to the symbol a given broker uses. For example, "DAX" becomes
        /// "GER40" for both brokers. A name missing from a broker's map has no alias.
        /// </summary>
        public static Dictionary<Broker, Dictionary<string, string>> BrokerIndicesAlias = new()
        {
            {Broker.FUNDED_NEXT, new Dictionary<string, string> { { "DAX", "GER40" }, { "US500", "US500Cash" }, { "DXYEURO", "DX.f"} } },
            {Broker.FUNDED_NEXT_FUTUR, new Dictionary<string, string> { { "DAX", "GER40" }, { "US500", "US500Cash" }, { "DXYEURO", "DX.f" } } }
        };
        /// <summary>
        /// Runs the other way, from a broker symbol to the generic names it stands for. For
        /// example, "DX.f" gives ["DXYEURO"]. GER40 has no entry, so a reverse lookup of that
        /// symbol misses.
        /// </summary>
        public static Dictionary<string, List<string>> IndicesAliasList = new()
        {
            { "US500Cash", new List<string> { "US500" } },
            { "DX.f", new List<string> { "DXYEURO" } }
        };

        /// <summary>
        /// Shared by all callers and replaced as a whole with the server's dictionary rather than
        /// merged.
        /// </summary>
        private static Dictionary<ConstType, List<string>> _constDictionary = new();
        /// <summary>
        /// Freshness is judged only by the total entry count. If the cache holds two types with 3
        /// and 4 items, the total is 7. A server count of 7 skips the download, while 8 triggers a
        /// full refetch. A change that keeps the total at 7 is therefore not picked up.
        /// </summary>
        public static List<string> GetSpecificConst(ConstType constType)
        {
            // The first .Result blocks until the task finishes. version.Result is then the
            // response's own success flag and version.Data the reported count.
            var version = RequestServerManager.GetConstCount().Result;
            // If the count request fails, no refresh is attempted and the current cache, possibly
            // still empty, is served.
            if (version.Result)
            {
                int total = 0;
                // _constDictionary starts empty, so the first call totals zero and fetches the
                // list unless the server also reports zero.
                foreach (var item in _constDictionary)
                    total += item.Value.Count;
                if (total != version.Data)
                {
                    // Also blocks the calling thread, and fetches every type's list at once, not
                    // just constType.
                    var newConstList = RequestServerManager.GetConstList().Result;
                    {
                        // A failed fetch leaves the old cache in place. The totals still differ,
                        // so the next call retries.
                        if (newConstList.Result)
                            _constDictionary = newConstList.Data;
                    };
                }
            }
            // When the key is absent, TryGetValue leaves data null, which is handled below.
            _constDictionary.TryGetValue(constType, out var data);
            // A missing type yields a new empty list, so callers never get null. A found list is
            // the cached instance itself, so changing it alters the cache and the total counted on
            // the next call.
            if (data is null)
                return new List<string>();
            return data;
        }
    }
}
