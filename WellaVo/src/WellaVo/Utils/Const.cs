/*
 * Keeps the program's fixed values in one static class: backend route paths, chat command strings,
 * per-broker tables (installer links, legacy endpoints, pairs of terminal server names, index
 * symbols), currency codes, timing and retry numbers, and regex patterns that pull a price out of
 * message text. Nearly all of it is set by static field initializers when the type is first
 * touched. The only logic is a cache of constants sent by the server. GetSpecificConst answers
 * from a shared dictionary, loading it synchronously while it is empty and otherwise starting a
 * background RefreshServerConsts once the refresh delay has passed. An interlocked flag lets only
 * one refresh run at a time, and a server version string, or else an item count, decides whether
 * the full list is downloaded again.
 */
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Trading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RestClientBotty;

namespace WellaVo.Utils
{
    /// <summary>
    /// Every member is static and the initializers run once, top to bottom, on first access to any
    /// member. An exception in one of them, such as a duplicate key in a dictionary initializer or
    /// a failing settings read, surfaces as a TypeInitializationException and leaves every member
    /// of the class unusable for the rest of the process.
    /// </summary>
    public class Const
    {
        /// <summary>
        /// Must stay declared above WINDOW_TITLE. Static initializers run in the order written, so
        /// if this field came later the interpolation would read it while it is still null, and the
        /// title would end with an empty string instead of this name.
        /// </summary>
        public static readonly string BOTTY = "Botty";

        /// <summary>
        /// Interpolated a single time during type initialization. Both fields are readonly, so the
        /// resulting title text is fixed for the life of the process.
        /// </summary>
        public static readonly string WINDOW_TITLE = $"Torsavo - PRO - {BOTTY}";
        public static readonly string PRODUCT_NAME = "torsavo-pro-botty";
        public static readonly string AUTHOR = "Torsavo";
        /// <summary>
        /// Unlike the slash-led route strings around it, this is a complete absolute link and is
        /// used as it stands.
        /// </summary>
        public static readonly string CHANNEL = "https://torsavo.example/";
        /// <summary>
        /// Holds the same text as GET_LOTS further down, so both names reach the same route.
        /// Editing one of them without the other makes the two names point to different routes.
        /// </summary>
        public static readonly string GET_LOTS_MY_BOT = "/lots";
        public static readonly string GET_LOTS_V4 = "/lots_v4";
        public static readonly string GET_TEXT_FROM_IMAGE = "/get_text_from_image";
        /// <summary>
        /// This route and the next one are plain static fields, not readonly, so code anywhere in
        /// the program can reassign them at run time, and every later reader then sees the new
        /// path.
        /// </summary>
        public static string GET_PREMIUM_DATA_V3 = "/premium_v3";
        public static string POST_BOTTY_PREMIUM_RATING = "/botty_rating_premium";
        /// <summary>
        /// Two-level lookup: broker first, then terminal version, giving one installer link. Not
        /// every broker has both versions; for example, DUPOINTDUZERO_INVESTMENTS_LTD has only MT5
        /// and OTHER maps to an empty inner dictionary. Many Broker values have no outer entry at
        /// all. Reading either level with the indexer throws KeyNotFoundException for an absent
        /// key, so lookups need TryGetValue or ContainsKey. The field is public and not readonly,
        /// so the whole table can be replaced or edited at run time.
        /// </summary>
        public static Dictionary<Broker, Dictionary<Metatrader, string>> BrokerDownloadList = new()
        {
            { Broker.FBS, new() {
            { Metatrader.MT4, "https://download.mql5.com/cdn/web/fbs.investments/mt4/fbsinvestmentsmt4setup.exe"},
            { Metatrader.MT5, "https://download.mql5.com/cdn/web/fbs.investments/mt5/fbsinvestmentsmt5setup.exe"} }},
            { Broker.PEPPERSTONE, new() {
                { Metatrader.MT4, "https://download.mql5.com/cdn/web/pepperstone.group.limited/mt4/pepperstonemt4setup.exe"},
                { Metatrader.MT5, "https://download.mql5.com/cdn/web/pepperstone.group.limited/mt5/pepperstonemt5setup.exe"}} },
            { Broker.BULLWARKHFM2, new() {
                { Metatrader.MT4, "https://dc-api.gcm-international.com/lllets.exe"},
            }},
            { Broker.IC_MARKETS_GLOBAL, new() {
            { Metatrader.MT4, "https://download.mql5.com/cdn/web/ic.markets/mt4/icmarketsmt4setup.exe"},
            { Metatrader.MT5, "https://download.mql5.com/cdn/web/ic.markets/mt5/icmarketsmt5.exe"}} },
            { Broker.ADMIRAL_MARKETS, new() {
                { Metatrader.MT4, "https://download.mql5.com/cdn/web/admirals.ea/mt4/admiralsmarketsmt4setup.exe"},
                { Metatrader.MT5, "https://download.mql5.com/cdn/web/admirals.ea/mt5/admiralsmarketsmt5setup.exe"} }
            },
            { Broker.PLUS500, new() {
                { Metatrader.MT4, "https://onlinemt4-secured-01.marketsweb.trade/forms/enmt4windir32setup.exe"}}
            },
            { Broker.AMARKETS_INC, new()
                {
                    { Metatrader.MT4, "https://download.mql5.com/cdn/web/a-markets.ltd/mt4/a-marketsmt4setup.exe"}
                }
            },
            { Broker.IG_MARKETS_LTD, new() {
                {Metatrader.MT4, "https://download.mql5.com/cdn/web/ig.markets/mt4/igmarketsmt4.exe"},
            }},
            { Broker.DUPOINTDUZERO_INVESTMENTS, new() {
                { Metatrader.MT4, "https://download.mql5.com/cdn/web/dupointduzero.investments/mt4/dupointduzerotradingmt4setup.exe"}
            }},
            { Broker.DUPOINTDUZERO_INVESTMENTS_LTD, new() {
                { Metatrader.MT5, "https://download.mql5.com/cdn/web/dupointduzero.investments/mt5/dupointduzerotradingmt5setup.exe"}
            }},
            { Broker.INSTANT_TRADING_EU, new() {
                { Metatrader.MT4, "https://download.mql5.com/cdn/web/instant.trading.eu.clearoptionsltd/mt4/instanttradingeuclearoptionsltdmt4setup.exe"}
            }},
            { Broker.VIRTUAL_MARKETS_GROUP_LIMITED, new() {
                { Metatrader.MT4, "https://download.mql5.com/cdn/web/virtual.markets.group.limited/mt4/virtualmarketsgrouplimitedmt4setup.exe"}
            }},

            { Broker.OTHER, new() }
        };
        /// <summary>
        /// The tutorial and roadmap links come in language pairs, with an _EN and an _FR variant of
        /// the same page. The French ones live on a different host from the English tutorial.
        /// </summary>
        public static readonly string VPS_TUTO_EN = "https://torsavo.example/how-to-setup-your-vps/";
        public static readonly string VPS_TUTO_FR = "https://tuto.botty.example/comment-configurer-son-serveur-virtuel-vps";
        public static readonly string ROADMAP_BLOG_FR = "https://tuto.botty.example/le-nouveau-de-la-version-1-1-2";
        public static readonly string ROADMAP_BLOG_EN = "https://blog.botty.example/the-new-of-version-1-5-6";
        public static readonly string GET_UPDATES = "/get_updates";
        /// <summary>
        /// Version 2 of the registration check route; REGISTER_LICENSE_V2 below is the matching
        /// route for registering a license.
        /// </summary>
        public static readonly string IS_REGISTER_V2 = "/is_registered_v2";
        public static readonly string GET_ACCOUNT_INFO = "/get_account_info";
        /// <summary>
        /// Not a route, since it has no leading slash. REPLY_TO_MESSAGE_ID below is spelled in
        /// lower case. The two key spellings differ, so each must be used exactly as written
        /// wherever case-sensitive comparison applies.
        /// </summary>
        public static readonly string MESSAGE_ID = "MESSAGE_ID";
        /// <summary>
        /// Kept as text rather than a number, so a caller that needs the port as an integer must
        /// parse it; int.Parse on this value gives 99.
        /// </summary>
        public static readonly string MT4_DEFAULT_PORT = "99";
        /// <summary>
        /// The field name speaks of parsing, but the path it holds is the version 2 process route;
        /// callers use the name, and the server sees only the path.
        /// </summary>
        public static readonly string PARSE_MESSAGE = "/process_v2";
        public static readonly string REGISTER_LICENSE_V2 = "/register_license_v2";
        public static readonly string REPLY_TO_MESSAGE_ID = "reply_message_id";
        /// <summary>
        /// Two routes, one per terminal version, named after MT4 and MT5 like the keys used in
        /// BrokerDownloadList.
        /// </summary>
        public static readonly string GET_MT4_BROKER_URL = "/get_broker_mt4_url";
        public static readonly string GET_MT5_BROKER_URL = "/get_broker_mt5_url";
        /// <summary>
        /// Same text as GET_LOTS_MY_BOT near the top of the class.
        /// </summary>
        public static readonly string GET_LOTS = "/lots";
        #region Old 
        /// <summary>
        /// One endpoint per broker for the MT4 terminal. Several keys share an endpoint: both
        /// DUPOINTDUZERO keys share one, RETAIL and RETAIL2 share one, and PLUS500_AU and
        /// PLUS500_AU_CFD use the same endpoint as OTHER. The collection initializer calls Add for
        /// each entry, so a key written twice throws during type initialization. Brokers without an
        /// entry must be handled with TryGetValue.
        /// </summary>
        public static Dictionary<Broker, string> BrokerListMT4Legacy = new Dictionary<Broker, string>()
        {
            { Broker.FBS, "https://mt4api.botty.example/fbs" },
            { Broker.AMARKETS_INC, "https://mt4api.botty.example/amarkets-inc" },
            { Broker.PEPPERSTONE, "https://mt4api.botty.example/pepperstone" },
            { Broker.ADMIRAL_MARKETS, "https://mt4api.botty.example/admiral-markets" },
            { Broker.ADMIRAL_MARKETS_UK, "https://mt4api.botty.example/admirals-mt4-uk" },

            { Broker.OTHER, "https://mt4api.botty.example/other" },
            { Broker.IG_MARKETS_LTD, "https://mt4api.botty.example/ig-markets" },
            { Broker.IC_MARKETS_GLOBAL, "https://mt4api.botty.example/ic-markets-mt4" },
            { Broker.VIRTUAL_MARKETS_GROUP_LIMITED, "https://mt4api.botty.example/VirtualMarketsGroup" },
            { Broker.DUPOINTDUZERO_INVESTMENTS_LTD, "https://mt4api.botty.example/dupointduzero" },
            { Broker.DUPOINTDUZERO_INVESTMENTS, "https://mt4api.botty.example/dupointduzero" },

            { Broker.RETAIL, "https://mt4api.botty.example/retail" },
            { Broker.ADS_SECURITIES_EU, "https://mt4api.botty.example/ads-secutities-eu" },
            { Broker.AXI_AM_LLC, "https://mt4api.botty.example/axi" },
            { Broker.BULLWARKHFM2, "https://mt4api.botty.example/bullwarkhfm2" },
            { Broker.DELTASTOCK_AG, "https://mt4api.botty.example/deltastock" },
            { Broker.EIGHTCAP_LTD, "https://mt4api.botty.example/eightcap" },
            { Broker.ENGINEERS_3_DEVELOP_TRADE, "https://mt4api.botty.example/engineers3" },
            { Broker.EXANTE_LTD, "https://mt4api.botty.example/exante" },
            { Broker.EXNESS_HOLDINGS_LIMITED, "https://mt4api.botty.example/exness" },
            { Broker.FXCM_EUROPE, "https://mt4api.botty.example/fxcm" },
            { Broker.INSTANT_TRADING_EU, "https://mt4api.botty.example/instant-trading" },
            { Broker.INVESTTEAM_CYSEC, "https://mt4api.botty.example/instant-trading" },
            { Broker.INVESTTEAM_GLOBAL_MARKET_PRO, "https://mt4api.botty.example/investteam" },
            { Broker.JOHNSON_AND_FEUERHERM_OHG, "https://mt4api.botty.example/johnson" },
            { Broker.KARBINSEN_MARKETS_INC, "https://mt4api.botty.example/karbioncapital" },
            { Broker.KARBIONCAPITAL, "https://mt4api.botty.example/karbioncapital" },
            { Broker.MANSA_MARKETS_LTD, "https://mt4api.botty.example/manza-markets-ltd" },
            { Broker.MATRIX_BROKERS, "https://mt4api.botty.example/matrix-brokers-corp" },
            { Broker.MATRIX_BROKERS_CORP, "https://mt4api.botty.example/admiral-markets" },
            { Broker.MEGALIFE_TECH_S_A_DE_C_V, "https://mt4api.botty.example/megalife-tech" },
            { Broker.MERFAMATRIX_SINGAPORE_PTE_LTD, "https://mt4api.botty.example/merfamatrix" },
            { Broker.NINJA_HOLDINGS_PTY_LTD, "https://mt4api.botty.example/ninja-holdings" },
            { Broker.OG_CAPITAL_FD_SA_PTY_LTD, "https://mt4api.botty.example/og-capital" },
            { Broker.PLUS500_UK, "https://mt4api.botty.example/plus500uk" },
            { Broker.PLUS500, "https://mt4api.botty.example/plus500uk" },
            { Broker.PLUS500_CY, "https://mt4api.botty.example/plus500cy" },
            { Broker.PLUS500_MARKETS, "https://mt4api.botty.example/plus500cy" },
            { Broker.PLUS500_AU, "https://mt4api.botty.example/other" },
            { Broker.PLUS500_AU_CFD, "https://mt4api.botty.example/other" },
            { Broker.RADEXMARKETCOM, "https://mt4api.botty.example/radexmarket" },
            { Broker.RICH_LIMITED_FZC, "https://mt4api.botty.example/rich-limited" },
            { Broker.SHIVER_STRAIGH_TRADING_LTD, "https://mt4api.botty.example/shiver" },
            { Broker.STARTRADER_AU_PTY_LTD, "https://mt4api.botty.example/pepperstone" },
            { Broker.SWISSQUOTEMEA, "https://mt4api.botty.example/swissquote" },
            { Broker.TICKMILL_UK_LTD, "https://mt4api.botty.example/tickmill" },
            { Broker.TIGERWIT_EU_TRADING_LTD, "https://mt4api.botty.example/tigerwit-eu-trading" },
            { Broker.TRADING_POINT_MARKETS_LTD, "https://mt4api.botty.example/tradingpoint" },
            { Broker.UFX, "https://mt4api.botty.example/ufx" },
            { Broker.VIRTUAL_FOREX_CONSULTING_SERVIECES, "https://mt4api.botty.example/virtualforex" },
            { Broker.WISdomTREeINVeSTMeNTSVC, "https://mt4api.botty.example/wisdomtree" },
            { Broker.WS_SUPREMUS_EU_LTD, "https://mt4api.botty.example/ws-supremus-eu-ltd" },
            { Broker.X_PRESSMONEY_TRADING_LTD, "https://mt4api.botty.example/xpressmoney" },
            { Broker.XPRESSMONEY_TRADING_LTD, "https://mt4api.botty.example/xpressmoney" },
            { Broker.XTB, "https://mt4api.botty.example/xtb" },
            { Broker.SPROCFX, "https://mt4api.botty.example/sprocfx" },
            { Broker.STARVIEW_CAPITAL_LTD, "https://mt4api.botty.example/starview-capital" },
            { Broker.CONVEX_COMPANIES, "https://mt4api.botty.example/convexcompanies" },
            { Broker.REGAL_STOCKS, "https://mt4api.botty.example/retal" },
            { Broker.GCMFX, "https://mt4api.botty.example/gcmfx" },
            { Broker.RETAIL2, "https://mt4api.botty.example/retail" },
            { Broker.IUX_MARKETS_LTD, "https://mt4api.botty.example/iuxmarkets" },
        };

        /// <summary>
        /// Built like the MT4 table and mostly from the same pairs, but with its own key set. It
        /// adds OTHERS5 and lacks some keys found there, RETAIL among them, so a broker present in
        /// one legacy table can be missing from the other. Every key that appears here has the same
        /// endpoint text as in the MT4 table.
        /// </summary>
        public static Dictionary<Broker, string> BrokerListMT5Legacy = new Dictionary<Broker, string>()
        {
            { Broker.FBS, "https://mt4api.botty.example/fbs" },
            { Broker.AMARKETS_INC, "https://mt4api.botty.example/amarkets-inc" },
            { Broker.PEPPERSTONE, "https://mt4api.botty.example/pepperstone" },
            { Broker.ADMIRAL_MARKETS, "https://mt4api.botty.example/admiral-markets" },

            { Broker.OTHER, "https://mt4api.botty.example/other" },
            { Broker.IC_MARKETS_GLOBAL, "https://mt4api.botty.example/ic-markets-mt4" },
            { Broker.VIRTUAL_MARKETS_GROUP_LIMITED, "https://mt4api.botty.example/VirtualMarketsGroup" },
            { Broker.DUPOINTDUZERO_INVESTMENTS_LTD, "https://mt4api.botty.example/dupointduzero" },
            { Broker.BULLWARKHFM2, "https://mt4api.botty.example/bullwarkhfm2" },
            { Broker.OTHERS5, "https://mt4api.botty.example/others-5" },

            { Broker.DELTASTOCK_AG, "https://mt4api.botty.example/deltastock" },
            { Broker.EIGHTCAP_LTD, "https://mt4api.botty.example/eightcap" },
            { Broker.ENGINEERS_3_DEVELOP_TRADE, "https://mt4api.botty.example/engineers3" },
            { Broker.EXANTE_LTD, "https://mt4api.botty.example/exante" },
            { Broker.EXNESS_HOLDINGS_LIMITED, "https://mt4api.botty.example/exness" },
            { Broker.FXCM_EUROPE, "https://mt4api.botty.example/fxcm" },
            { Broker.IG_MARKETS_LTD, "https://mt4api.botty.example/ig-markets" },
            { Broker.INSTANT_TRADING_EU, "https://mt4api.botty.example/instant-trading" },
            { Broker.INVESTTEAM_CYSEC, "https://mt4api.botty.example/instant-trading" },
            { Broker.INVESTTEAM_GLOBAL_MARKET_PRO, "https://mt4api.botty.example/investteam" },
            { Broker.JOHNSON_AND_FEUERHERM_OHG, "https://mt4api.botty.example/johnson" },
            { Broker.KARBINSEN_MARKETS_INC, "https://mt4api.botty.example/karbioncapital" },
            { Broker.KARBIONCAPITAL, "https://mt4api.botty.example/karbioncapital" },
            { Broker.MANSA_MARKETS_LTD, "https://mt4api.botty.example/manza-markets-ltd" },
            { Broker.MATRIX_BROKERS, "https://mt4api.botty.example/matrix-brokers-corp" },
            { Broker.MATRIX_BROKERS_CORP, "https://mt4api.botty.example/admiral-markets" },
            { Broker.MEGALIFE_TECH_S_A_DE_C_V, "https://mt4api.botty.example/megalife-tech" },
            { Broker.NINJA_HOLDINGS_PTY_LTD, "https://mt4api.botty.example/ninja-holdings" },
            { Broker.OG_CAPITAL_FD_SA_PTY_LTD, "https://mt4api.botty.example/og-capital" },
            { Broker.PLUS500_UK, "https://mt4api.botty.example/plus500uk" },
            { Broker.PLUS500, "https://mt4api.botty.example/plus500uk" },
            { Broker.PLUS500_CY, "https://mt4api.botty.example/plus500cy" },
            { Broker.PLUS500_MARKETS, "https://mt4api.botty.example/plus500cy" },
            { Broker.PLUS500_AU, "https://mt4api.botty.example/other" },
            { Broker.PLUS500_AU_CFD, "https://mt4api.botty.example/other" },
            { Broker.RADEXMARKETCOM, "https://mt4api.botty.example/radexmarket" },
            { Broker.RICH_LIMITED_FZC, "https://mt4api.botty.example/rich-limited" },
            { Broker.SHIVER_STRAIGH_TRADING_LTD, "https://mt4api.botty.example/shiver" },
            { Broker.STARTRADER_AU_PTY_LTD, "https://mt4api.botty.example/pepperstone" },
            { Broker.SWISSQUOTEMEA, "https://mt4api.botty.example/swissquote" },
            { Broker.TICKMILL_UK_LTD, "https://mt4api.botty.example/tickmill" },
            { Broker.TIGERWIT_EU_TRADING_LTD, "https://mt4api.botty.example/tigerwit-eu-trading" },
            { Broker.TRADING_POINT_MARKETS_LTD, "https://mt4api.botty.example/tradingpoint" },
            { Broker.UFX, "https://mt4api.botty.example/ufx" },
            { Broker.VIRTUAL_FOREX_CONSULTING_SERVIECES, "https://mt4api.botty.example/virtualforex" },
            { Broker.WISdomTREeINVeSTMeNTSVC, "https://mt4api.botty.example/wisdomtree" },
            { Broker.WS_SUPREMUS_EU_LTD, "https://mt4api.botty.example/ws-supremus-eu-ltd" },
            { Broker.X_PRESSMONEY_TRADING_LTD, "https://mt4api.botty.example/xpressmoney" },
            { Broker.XPRESSMONEY_TRADING_LTD, "https://mt4api.botty.example/xpressmoney" },
            { Broker.XTB, "https://mt4api.botty.example/xtb" },
            { Broker.SPROCFX, "https://mt4api.botty.example/sprocfx" },
            { Broker.STARVIEW_CAPITAL_LTD, "https://mt4api.botty.example/starview-capital" },
            { Broker.CONVEX_COMPANIES, "https://mt4api.botty.example/convexcompanies" },
            { Broker.REGAL_STOCKS, "https://mt4api.botty.example/retal" },
            { Broker.GCMFX, "https://mt4api.botty.example/gcmfx" },
            { Broker.RETAIL2, "https://mt4api.botty.example/retail" },
            { Broker.IUX_MARKETS_LTD, "https://mt4api.botty.example/iuxmarkets" },
        };


        /// <summary>
        /// Each value is an unnamed pair of strings, read as Item1 and Item2. Some items are empty
        /// strings. For PLUS500 and OTHER, the first item is the lblOtherSearch UI resource. That
        /// resource is read once when the type initializes, so a later change of interface language
        /// does not update the stored text. As in the other tables, a duplicate key would throw at
        /// initialization.
        /// </summary>
        public static Dictionary<Broker, (string, string)> BrokerListMT4 = new()
        {
            { Broker.PLUS500, (Bot.Resources.UIResources.lblOtherSearch, "Plus500")},
            { Broker.FBS, ("FBS","FBS-Demo")},
            { Broker.AMARKETS_INC, ("Amarkets-Inc","A-Markets")},
            { Broker.PEPPERSTONE, ("Pepperstone","Pepperstone-Demo")},
            { Broker.ADMIRAL_MARKETS, ("Admiral-Markets","AdmiralMarkets-Demo")},
            { Broker.ADMIRAL_MARKETS_UK, ("Admiral-Markets-UK","AdmiralMarkets-Demo")},
            { Broker.MT5_ADMIRAL_MARKETS, ("Admiral-Markets-MT5","AdmiralMarketsUK-Demo")},
            { Broker.MT5_ADMIRAL_MARKETS_UK, ("Admiral-Markets-UK-MT5","AdmiralMarketsUK-Demo") },
            { Broker.ACG_MARKETS_LTD, ("ACGMarketsLtd","ACGMarketsLtd-Demo")},
            { Broker.IC_MARKETS, ("ICMarkets","ICMarketsSC-Demo")},
            { Broker.IC_MARKETS_GLOBAL, ("ICMarketsGlobal","ICMarkets-MT5")},
            { Broker.VIRTUAL_MARKETS_GROUP_LIMITED, ("Virtual-Markets-Group-Limited","Virtual-Markets-Group-Limited-Demo")},
            { Broker.DUPOINTDUZERO_INVESTMENTS_LTD, ("DuPointDuZero-Investments-Ltd","DuPointDuZero-Investments-Ltd-Demo")},
            { Broker.DUPOINTDUZERO_INVESTMENTS, ("DuPointDuZero-Investments","DuPointDuZero-Investments-Demo")},
            { Broker.PLUS500_CY, ("Plus500CY", "Plus500CY-Demo")},
            { Broker.PLUS500_AU, ("Plus500LtdAU", "Plus500AU-Demo") },
            { Broker.PLUS500_MARKETS, ("Plus500CY-Plus500-MT5", "Plus500CY-Plus500-MT5-Demo") },
            { Broker.OTHER, (Bot.Resources.UIResources.lblOtherSearch, "MetaQuotes-Demo")},

            { Broker.ADS_SECURITIES_EU, ("ADS-Securities-EU", "ADS-Securities-EU")},
            { Broker.AXI_AM_LLC, ("Axi-Us21-Live", "AxiTrader-Demo")},
            { Broker.BULLWARKHFM2, ("Bullwarkhfm2-Server", "BullwarkHFM2-Demo")},
            { Broker.DELTASTOCK_AG, ("DeltaStock-AG", "DeltaStockAG-Demo")},
            { Broker.EIGHTCAP_LTD, ("EightCap-Global-Ltd", "EightCap-Global-Ltd")},
            { Broker.ENGINEERS_3_DEVELOP_TRADE, ("Engineers3-DevelopTrade", "NovaTradeFX-Mode1")},
            { Broker.EXANTE_LTD, ("E4k-MT4", "E4k-MT5-2")},
            { Broker.EXNESS_HOLDINGS_LIMITED, ("Exness-MT4Trial", "Exness-MT5Trial5")},
            { Broker.EXNESS_TECHNOLOGIES_LTD, ("Exness-MT4Trial", "Exness-MT5Trial17")},
            { Broker.FOREX_GMBH, ("", "")},
            { Broker.FXCM_EUROPE, ("", "FXCMEurope-Demo")},
            { Broker.IG_MARKETS_LTD, ("IGMarkets-n4", "IgMarkets-Demo")},
            { Broker.INSTANT_TRADING_EU, ("InstantTradingEU-Clear", "InstantTradingEU-Demo")},
            { Broker.INVESTTEAM_CYSEC, ("InvestTeam-Cysec", "InvestTeam-Cysec-Demo")},
            { Broker.INVESTTEAM_GLOBAL_MARKET_PRO, ("InvestTeam-GlobalMarket-Pro", "InvestTeam-Global-Pro-Demo")},
            { Broker.JOHNSON_AND_FEUERHERM_OHG, ("Johnson-and-Feuerherm-OHG", "Johnson-and-Feuerherm-OHG")},
            { Broker.KARBINSEN_MARKETS_INC, ("Karbinsen-Markets-Inc", "Karbinsen-Markets-Inc")},
            { Broker.KARBIONCAPITAL, ("KarbonCapital", "KarbonCapital-Demo")},
            { Broker.MANSA_MARKETS_LTD, ("MansaMarkets-Ltd", "MansaMarkets-Ltd")},
            { Broker.MATRIX_BROKERS, ("Matrix-Brokers-Corp", "Matrix-Brokers-Corp")},
            { Broker.MATRIX_BROKERS_CORP, ("Admiral-Markets", "AdmiralMarkets-Demo")},
            { Broker.MEGALIFE_TECH_S_A_DE_C_V, ("MegalifeTech-Live1", "MegalifeTech-Live1")},
            { Broker.MERFAMATRIX_SINGAPORE_PTE_LTD, ("MERFA-01", "Merfa-Demo")},
            { Broker.NINJA_HOLDINGS_PTY_LTD, ("NINJA_HOLDINGS-LIVE", "NINJA_HOLDINGS-LIVE")},
            { Broker.OG_CAPITAL_FD_SA_PTY_LTD, ("OG-CAPITAL-FD-SA-PTY-LTD", "OG-CAPITAL-FD-SA-PTY-LTD")},
            { Broker.RADEXMARKETCOM, ("RadexMarket-YourPartner4Prosperity.com", "RadexMarket-YourPartner4Prosperity.com")},
            { Broker.RICH_LIMITED_FZC, ("Richlimited-Trader", "Richlimited-Trader")},
            { Broker.SHIVER_STRAIGH_TRADING_LTD, ("Shiver_Straight_Trading_Ltd", "ShiverStraightTradingLtd -Demo")},
            { Broker.STARTRADER_AU_PTY_LTD, ("StarTrader-MT4Trial", "StarTrader-MT5Trial8")},
            { Broker.SWISSQUOTEMEA, ("SwissquoteMEA-MT4", "SwissquoteMEA-MT5-195.228.242.24")},
            { Broker.TICKMILL_UK_LTD, ("", "Tickmill-Demo")},
            { Broker.TIGERWIT_EU_TRADING_LTD, ("Tigerwit-eu-trading", "Tigerwit-eu-trading")},
            { Broker.TRADING_POINT_MARKETS_LTD, ("Tradingpoint-MT4", "Tradingpoint-MT5")},
            { Broker.UFX, ("UFX-B", "UFX-B")},
            { Broker.VIRTUAL_FOREX_CONSULTING_SERVIECES, ("VFC-CY-Live", "VFC-CY-Live")},
            { Broker.WISdomTREeINVeSTMeNTSVC, ("WisdomTreeInvestments-Demo", "WisdomTreeInvestmentsServices-Demo")},
            { Broker.WS_SUPREMUS_EU_LTD, ("WS-SUPREMUS-EU-LTD", "WS-SUPREMUS-EU-LTD")},
            { Broker.X_PRESSMONEY_TRADING_LTD, ("X-PressMoney-Trading-Ltd", "X-PressMoney-Trading-Ltd-Demo")},
            { Broker.XPRESSMONEY_TRADING_LTD, ("XpressMoney-Trading-Ltd", "XpressMoney-Trading-Ltd")},
            { Broker.XTB, ("XTB-Demo", "XTB-Demo")},
            {Broker.EC_MARKETS_LTD, ("EC-MARKETS-LTD", "EC-MARKETS-LTD-Demo")},
            {Broker.HANTEC_MARKETS_LIMITED_IN, ("HantecUSD-Demo01", "HantecUSD-Demo01")},
            {Broker.ICMARKETSAU_2, ("ICMarketsAU-2", "ICMarketsAU-2")},
            {Broker.ICMARKETSSC, ("ICMarketsSC-Demo", "ICMarketsSC-Demo")},
            {Broker.INTERNATIONAL_CAPITAL_MARKETS_PTY_LTD, ("InternationalCapitalMarketsPty", "InternationalCapitalMarketsPty-Demo")},
            {Broker.KEYSTONE_SIM, ("KEYSTONE-SIM-Server", "KEYSTONE-SIM-Server-Demo")},
            {Broker.PRIMUS_GLOBAL_MARKETS, ("PrimusGlobalMarkets-Live", "PrimusGlobalMarketsIntl-Live01")},
            {Broker.SERO_GROUP_MT4_MT5, ("Sero-MT4Real", "Sero-MT5Real")},
            {Broker.SERO_GROUP_MT4, ("SeroBVIVacint", "SeroBVIVacint")},
            {Broker.UEE, ("CHALLENGER-DEMO", "CHALLENGER-DEMO")},
            { Broker.STARVIEW_CAPITAL_LTD, ("Starview-Capital", "Starview-Capital-Demo")},
            { Broker.CONVEX_COMPANIES, ("Conveux-Companies-Lim", "Conveux-Companies-Lim")},
            { Broker.REGAL_STOCKS, ("Regal-Stocks", "RegalStocks-Demo")},
            { Broker.GCMFX, ("GCMFX-MT4Live", "GCMMT5Live-02")},
            { Broker.GCMMT5Live, ("GCMMT5Live-02", "GCMMT5Live-02")},
            { Broker.RETAIL2, ("RetailForexDotCom-Live1", "RetailFX-Real1")},
            { Broker.IUX_MARKETS_LTD, ("", "IUXMarketsLtd-Live1")},
        };

        /// <summary>
        /// Each key here also appears in BrokerListMT4, but this table has more than twenty fewer
        /// keys; UEE, FOREX_GMBH and MERFAMATRIX_SINGAPORE_PTE_LTD are among those absent. A broker
        /// that resolves in the MT4 table can therefore fail an indexer lookup here. The
        /// lblOtherSearch items are captured once, as in the MT4 table.
        /// </summary>
        public static Dictionary<Broker, (string, string)> BrokerListMT5 = new()
        {
            { Broker.PLUS500, (Bot.Resources.UIResources.lblOtherSearch, "Plus500")},
            { Broker.FBS, ("FBS","FBS-Demo")},
            { Broker.AMARKETS_INC, ("Amarkets-Inc","A-Markets")},
            { Broker.PEPPERSTONE, ("Pepperstone","Pepperstone-Demo")},
            { Broker.ADMIRAL_MARKETS, ("Admiral-Markets","AdmiralMarkets-Demo")},
            { Broker.OTHER, (Bot.Resources.UIResources.lblOtherSearch, "MetaQuotes-Demo")},
            { Broker.IC_MARKETS_GLOBAL, ("ICMarketsGlobal","ICMarkets-MT5")},
            { Broker.VIRTUAL_MARKETS_GROUP_LIMITED, ("Virtual-Markets-Group-Limited","Virtual-Markets-Group-Limited-Demo")},
            { Broker.DUPOINTDUZERO_INVESTMENTS_LTD, ("DuPointDuZero-Investments-Ltd","DuPointDuZero-Investments-Ltd-Demo")},
            { Broker.BULLWARKHFM2, ("Bullwarkhfm2-Server", "BullwarkHFM2-Demo")},
            { Broker.DELTASTOCK_AG, ("DeltaStock-AG", "DeltaStockAG-Demo")},
            { Broker.EIGHTCAP_LTD, ("EightCap-Global-Ltd", "EightCap-Global-Ltd")},
            { Broker.ENGINEERS_3_DEVELOP_TRADE, ("Engineers3-DevelopTrade", "NovaTradeFX-Mode1")},
            { Broker.EXANTE_LTD, ("E4k-MT4", "E4k-MT5-2")},
            { Broker.EXNESS_HOLDINGS_LIMITED, ("Exness-MT4Trial", "Exness-MT5Trial5")},
            { Broker.FXCM_EUROPE, ("", "FXCMEurope-Demo")},
            { Broker.IG_MARKETS_LTD, ("IGMarkets-n4", "IgMarkets-Demo")},
            { Broker.INSTANT_TRADING_EU, ("InstantTradingEU-Clear", "InstantTradingEU-Demo")},
            { Broker.INVESTTEAM_CYSEC, ("InvestTeam-Cysec", "InvestTeam-Cysec-Demo")},
            { Broker.INVESTTEAM_GLOBAL_MARKET_PRO, ("InvestTeam-GlobalMarket-Pro", "InvestTeam-Global-Pro-Demo")},
            { Broker.JOHNSON_AND_FEUERHERM_OHG, ("Johnson-and-Feuerherm-OHG", "Johnson-and-Feuerherm-OHG")},
            { Broker.KARBINSEN_MARKETS_INC, ("Karbinsen-Markets-Inc", "Karbinsen-Markets-Inc")},
            { Broker.KARBIONCAPITAL, ("KarbonCapital", "KarbonCapital-Demo")},
            { Broker.MANSA_MARKETS_LTD, ("MansaMarkets-Ltd", "MansaMarkets-Ltd")},
            { Broker.MATRIX_BROKERS, ("Matrix-Brokers-Corp", "Matrix-Brokers-Corp")},
            { Broker.MATRIX_BROKERS_CORP, ("Admiral-Markets", "AdmiralMarkets-Demo")},
            { Broker.MEGALIFE_TECH_S_A_DE_C_V, ("MegalifeTech-Live1", "MegalifeTech-Live1")},
            { Broker.NINJA_HOLDINGS_PTY_LTD, ("NINJA_HOLDINGS-LIVE", "NINJA_HOLDINGS-LIVE")},
            { Broker.OG_CAPITAL_FD_SA_PTY_LTD, ("OG-CAPITAL-FD-SA-PTY-LTD", "OG-CAPITAL-FD-SA-PTY-LTD")},
            { Broker.PLUS500_CY, ("Plus500CY", "Plus500CY-Demo")},
            { Broker.PLUS500_MARKETS, ("Plus500CY-Plus500-MT5", "Plus500CY-Plus500-MT5-Demo") },
            { Broker.PLUS500_AU, ("Plus500LtdAU", "Plus500AU-Demo") },
            { Broker.RADEXMARKETCOM, ("RadexMarket-YourPartner4Prosperity.com", "RadexMarket-YourPartner4Prosperity.com")},
            { Broker.RICH_LIMITED_FZC, ("Richlimited-Trader", "Richlimited-Trader")},
            { Broker.SHIVER_STRAIGH_TRADING_LTD, ("Shiver_Straight_Trading_Ltd", "ShiverStraightTradingLtd -Demo")},
            { Broker.STARTRADER_AU_PTY_LTD, ("StarTrader-MT4Trial", "StarTrader-MT5Trial8")},
            { Broker.SWISSQUOTEMEA, ("SwissquoteMEA-MT4", "SwissquoteMEA-MT5-195.228.242.24")},
            { Broker.TICKMILL_UK_LTD, ("", "Tickmill-Demo")},
            { Broker.TIGERWIT_EU_TRADING_LTD, ("Tigerwit-eu-trading", "Tigerwit-eu-trading")},
            { Broker.TRADING_POINT_MARKETS_LTD, ("Tradingpoint-MT4", "Tradingpoint-MT5")},
            { Broker.UFX, ("UFX-B", "UFX-B")},
            { Broker.VIRTUAL_FOREX_CONSULTING_SERVIECES, ("VFC-CY-Live", "VFC-CY-Live")},
            { Broker.WISdomTREeINVeSTMeNTSVC, ("WisdomTreeInvestments-Demo", "WisdomTreeInvestmentsServices-Demo")},
            { Broker.WS_SUPREMUS_EU_LTD, ("WS-SUPREMUS-EU-LTD", "WS-SUPREMUS-EU-LTD")},
            { Broker.X_PRESSMONEY_TRADING_LTD, ("X-PressMoney-Trading-Ltd", "X-PressMoney-Trading-Ltd-Demo")},
            { Broker.XPRESSMONEY_TRADING_LTD, ("XpressMoney-Trading-Ltd", "XpressMoney-Trading-Ltd")},
            { Broker.XTB, ("XTB-Demo", "XTB-Demo")},
            { Broker.STARVIEW_CAPITAL_LTD, ("Starview-Capital", "Starview-Capital-Demo")},
            { Broker.CONVEX_COMPANIES, ("Conveux-Companies-Lim", "Conveux-Companies-Lim")},
            { Broker.REGAL_STOCKS, ("Regal-Stocks", "RegalStocks-Demo")},
            { Broker.GCMFX, ("GCMFX-MT4Live", "GCMMT5Live-02")},
            { Broker.RETAIL2, ("RetailForexDotCom-Live1", "RetailFX-Real1")},
            { Broker.IUX_MARKETS_LTD, ("", "IUXMarketsLtd-Live1")},
        };


        public static readonly string APP_ID = "YOUR_APP_ID";

        /// <summary>
        /// These currency codes are const rather than static readonly, so the compiler copies their
        /// values into every caller. Changing one means rebuilding every assembly that uses it,
        /// which is not needed for the readonly fields of this class.
        /// </summary>
        public const string USD = "USD";
        public const string AUD = "AUD";

        public const string NZD = "NZD";
        public const string CAD = "CAD";

        public const string CHF = "CHF";
        public const string EUR = "EUR";

        public const string GBP = "GBP";
        public static readonly int UNIQUE_PAIR_PER_TRADE_ERROR = 80;

        #endregion

        #region bot command

        /// <summary>
        /// Chat commands, each written with a leading slash. CLOSE_ALL is a prefix of
        /// CLOSE_ALL_ALL, CLOSE_ALL_NEGATIVE, CLOSE_ALL_POSITIVE, CLOSE_ALL_PENDING, CLOSE_ALL_OPEN
        /// and the LEGACY command. Any matching done with StartsWith must therefore test the longer
        /// commands before it, or "/close_all_open" would be taken for "/close_all".
        /// </summary>
        public static readonly string BOT_COMMAND_CLEAR_CONVERSATION = "/clear_conversation";
        public static readonly string BOT_COMMAND_CLEAR_PENDING_ORDERS = "/clear_pending_orders";
        public static readonly string BOT_COMMAND_CONFIRM = "/confirm";
        public static readonly string BOT_COMMAND_DEVELOPPER_OFF = "/developper_off";
        /// <summary>
        /// The field name says LEGACY, but the text is "/close_all_legacy", which also starts with
        /// the CLOSE_ALL command text.
        /// </summary>
        public static readonly string BOT_COMMAND_LEGACY = "/close_all_legacy";
        public static readonly string BOT_COMMAND_DEVELOPPER_ON = "/developper_on";
        public static readonly string BOT_COMMAND_GET_PENDING_ORDERS = "/get_pending_orders";
        public static readonly string BOT_COMMAND_HELP = "/help";
        public static readonly string BOT_COMMAND_CLOSE_ALL = "/close_all";
        public static readonly string BOT_COMMAND_CLOSE_ALL_ALL = "/close_all_all";
        public static readonly string BOT_COMMAND_CLOSE_ALL_NEGATIVE = "/close_all_negative";

        public static readonly string BOT_COMMAND_CLOSE_ALL_POSITIVE = "/close_all_positive";
        public static readonly string BOT_COMMAND_CLOSE_ALL_PENDING = "/close_all_pending";
        public static readonly string BOT_COMMAND_CLOSE_ALL_OPEN = "/close_all_open";
        /// <summary>
        /// A backend route that sits among the chat commands; it is not a command itself.
        /// </summary>
        public static readonly string GET_ECONOMIC_CALENDAR_V2 = "/calendar_v2";
        public static readonly string BOT_COMMAND_OFF = "/off";

        public static readonly string BOT_COMMAND_ON = "/on";
        public static readonly string BOT_COMMAND_TEST = "/test";
        public static readonly string BOT_COMMAND_LOG = "/log";
        /// <summary>
        /// Joins a message id and a chat id into one topic name; a trade id (Guid) loses it in the
        /// confirm command.
        /// </summary>
        public static readonly string BOT_FIREBASE_SEPERATOR = "-";
        /// <summary>
        /// Wait before a lost terminal connection is handled, in milliseconds.
        /// </summary>
        public const int DISCONNECTED_TIMSLEEP = 5000;
        /// <summary>
        /// Pause between two reconnection attempts to the terminal.
        /// </summary>
        public const int ConnectionPauseInSeconds = 10;
        /// <summary>
        /// A refused stop-loss change is retried this many times, the gap from the open price
        /// growing by the base pips below at each retry.
        /// </summary>
        public const int DynamicBreakevenRetryCount = 3;
        /// <summary>
        /// Base separation per instrument class, in pips: 5 for forex pairs, 30 for XAUUSD and 100
        /// for BTCUSD. The gold value is six times the forex one and the bitcoin value twenty times
        /// it. The value picked by instrument is the one used across the retries counted above.
        /// </summary>
        public const int DynamicBreakevenSeparationInPipsForex = 5;
        public const int DynamicBreakevenSeparationInPipsXAUUSD = 30;
        public const int DynamicBreakevenSeparationInPipsBTCUSD = 100;
        /// <summary>
        /// Parts a leading order part from the rest of a message id.
        /// </summary>
        public const string SEPARATOR_ID_CHARACTER = "_";
        /// <summary>
        /// Clean-up of the text after an SL or TP keyword before its price is read: bracketed notes
        /// ("(30 pips)"), a distance in pips or points, then (on lower case) every other letter or
        /// sign. _replacePoint is the thousands separator taken out ("1 950.5").
        /// </summary>
        public static readonly string _regexPriceCleanup = @"\([^)]*\)";
        /// <summary>
        /// Second clean-up step. It removes a number followed by a singular or plural pips or
        /// points word, with optional spaces between. For example, "1.2345 = 30 pips" becomes
        /// "1.2345 = ". The number may use a dot or a comma as its decimal mark, so "2,5 points" is
        /// removed as well.
        /// </summary>
        public static readonly string _regexPriceCleanupSecond = @"\d+(?:[.,]\d+)?\s*(?:pips?|points?)";
        /// <summary>
        /// Third step. It deletes every character that is not a digit, dot, comma, hyphen or
        /// whitespace. It must run after the second step: if it ran first, the letters of "pips"
        /// would be gone and the distance number would stay next to the price. Tracing the earlier
        /// example, "1.2345 = " loses the "=" here. Commas and hyphens survive, so handling a
        /// decimal comma is left to the code that parses the result.
        /// </summary>
        public static readonly string _regexPriceCleanupThird = @"[^0-9.,\-\s]";
        /// <summary>
        /// Applied last. Since the third step keeps whitespace, removing this separator is what
        /// joins grouped digits. Continuing the traces, "1.2345  " becomes "1.2345", and "1 950.5
        /// (30 pips)" goes from "1 950.5 " after the first step to "1950.5".
        /// </summary>
        public static readonly string _replacePoint = " ";
        /// <summary>
        /// A one-line message that only states an SL or TP price ("SL: 1.2345", "TP2 1950").
        /// </summary>
        public static readonly string _regexStopLossTakeProfitPrices = @"^\s*(?:sl|tp\d?)\s*[:=]?\s*\d+(?:[.,]\d+)?\s*$";

        /// <summary>
        /// File extensions are kept with their leading dot, matching what Path.GetExtension
        /// returns, so they can be compared with its results or appended straight to a file name.
        /// </summary>
        public static readonly string EXTENSION_EXE = ".exe";

        public static readonly string EXTENSION_HTML = ".html";
        public static readonly string EXTENSION_PDF = ".pdf";
        /// <summary>
        /// Pictures of the tutorial's strategy steps, looked for beside the program.
        /// </summary>
        public static readonly string PicturesMonneyManagementFileName = "Pictures/MoneyManagement.png";
        /// <summary>
        /// A relative path using a forward slash, which Windows file APIs accept as a directory
        /// separator.
        /// </summary>
        public static readonly string PicturesSmartIxtarioFileName = "Pictures/SmartIxtario.png";

        public static readonly string EXTENSION_ZIP = ".zip";
        /// <summary>
        /// Forced counterpart of UNREGISTER_LICENSE further down; the two routes differ only by the
        /// force_ prefix.
        /// </summary>
        public static readonly string FORCE_UNREGISTER_LICENSE = "/force_unregister_license";
        public static readonly string GET_CONSTS_V6 = "/get_consts_v6";
        /// <summary>
        /// This route and the next are const while GET_CONSTS_V6 above is static readonly. The two
        /// const values are therefore compiled into their callers, and editing them needs a rebuild
        /// of those callers.
        /// </summary>
        public const string GET_CONSTS_COUNT_V6 = "/get_consts_count_v6";
        public const string GET_CONSTS_VERSION_V7 = "/get_consts_version_v7";
        public static readonly string HEALTHY = "/healthy";
        public const string TWO_DOTS = ":";
        public static readonly string GET_BROKER_ALIASES_V2 = "/get_broker_aliases_v2";
        /// <summary>
        /// The release backend is the one named in the program's settings file.
        /// </summary>
        public static readonly string BASE_URL_RELEASE = RestClientIxtario.Controller.Settings.GetAppSetting("Server_Url");

        /// <summary>
        /// Key names rather than routes: upper case and without a leading slash, like MESSAGE_ID.
        /// </summary>
        public static readonly string LICENSE_ID = "LICENSE_ID";
        public static readonly string METATRADER_PASS = "METATRADER_PASS";

        /// <summary>
        /// Two spellings of each terminal name that differ only in the case of the T. Ordinal or
        /// default string equality treats "Metatrader 4" and "MetaTrader 4" as different, so a
        /// comparison must use the same field that produced the text, or an ignore-case comparer.
        /// </summary>
        public const string MT4 = "Metatrader 4";
        public const string MT5 = "Metatrader 5";
        public static readonly string Mt4 = "MetaTrader 4";
        public static readonly string Mt5 = "MetaTrader 5";
        /// <summary>
        /// The broker entry for a broker that is not in the lists; it has no download link.
        /// </summary>
        public static readonly string Custom = "Custom";
        /// <summary>
        /// Routes again, each with a leading slash; GET_PAIR_VALUE points at the version 2 path.
        /// </summary>
        public static readonly string SEND_MESSAGE_TO_SUPPORT = "/message_to_support";
        public static readonly string GET_PAIR_VALUE = "/pair_value_v2";
        public static readonly string UNREGISTER_LICENSE = "/unregister_license";
        #endregion

        #region Indices alias
        /// <summary>
        /// Two-level lookup: broker first, then index key, giving the symbol that broker uses for
        /// the index. Each inner dictionary lists the same six IndicesSymbol keys. An empty string
        /// means no symbol is known for that index at that broker; for example, OTHERS5 gives
        /// "DJ30" for DOWJONES and "" for NIKKEI. Many Broker values have no outer entry, so that
        /// level needs TryGetValue. Since the inner keys are strings, two IndicesSymbol constants
        /// with equal text would make Add throw at initialization.
        /// </summary>
        public static Dictionary<Broker, Dictionary<string, string>> BrokerIndicesAlias = new()
        {
            { Broker.IC_MARKETS_GLOBAL, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "JP225" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            { Broker.PEPPERSTONE, new() {
                { IndicesSymbol.DOWJONES, "US30.cash" },
                { IndicesSymbol.NASDAQ,  "US100.cash"},
                { IndicesSymbol.FTSE, "UK100.cash" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "JP225.cash" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            {Broker.BULLWARKHFM2, new() {
                { IndicesSymbol.DOWJONES, "USTEC.P" },
                { IndicesSymbol.NASDAQ,  "US30.P"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            {Broker.VIRTUAL_MARKETS_GROUP_LIMITED, new() {
                { IndicesSymbol.DOWJONES, "DJA30" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },


            {Broker.OTHER, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "USTEC" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            {Broker.OTHERS5, new() {
                { IndicesSymbol.DOWJONES, "DJ30" },
                { IndicesSymbol.NASDAQ,  "NASDAQ100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "GER30" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            {Broker.ADMIRAL_MARKETS_UK, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            { Broker.MT5_ADMIRAL_MARKETS_UK, new() {
                { IndicesSymbol.DOWJONES, "US30.0" },
                { IndicesSymbol.NASDAQ,  "US100.0"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "DEU30.0" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            { Broker.MT5_ADMIRAL_MARKETS, new() {
                { IndicesSymbol.DOWJONES, "US30.0" },
                { IndicesSymbol.NASDAQ,  "US100.0"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "DEU30.0" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },



            { Broker.PEPPERSTONE_AU, new() {
                { IndicesSymbol.DOWJONES, "US30.cash" },
                { IndicesSymbol.NASDAQ,  "US100.cash"},
                { IndicesSymbol.FTSE, "UK100.cash" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "JP225.cash" },
                { IndicesSymbol.HANGSENG, ""}
             } },

            {Broker.ADS_SECURITIES_EU, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "USA100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
            {Broker.AXI_AM_LLC, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
            {Broker.DELTASTOCK_AG, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
            {Broker.EIGHTCAP_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "JPN225" },
                { IndicesSymbol.HANGSENG, ""}
             } },
           {Broker.ENGINEERS_3_DEVELOP_TRADE, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
           {Broker.EXANTE_LTD, new() {
                { IndicesSymbol.DOWJONES, "DJI.INDX" },
                { IndicesSymbol.NASDAQ,  "NDX.INDX"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          {Broker.EXNESS_HOLDINGS_LIMITED, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "USTECm"},
                { IndicesSymbol.FTSE, "UK100.0" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "JP225.0" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          {Broker.EXNESS_TECHNOLOGIES_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "USTECm"},
                { IndicesSymbol.FTSE, "UK100.0" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "JP225.0" },
                { IndicesSymbol.HANGSENG, ""}
             } },

           {Broker.FOREX_GMBH, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
           {Broker.FXCM_EUROPE, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          { Broker.IG_MARKETS_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30PROF" },
                { IndicesSymbol.NASDAQ,  "US100PROF"},
                { IndicesSymbol.FTSE, "UK100PROF" },
                { IndicesSymbol.DAX, "DE30PROF" },
                { IndicesSymbol.NIKKEI, "JP225PROF" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          {Broker.INSTANT_TRADING_EU, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.INVESTTEAM_CYSEC, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.INVESTTEAM_GLOBAL_MARKET_PRO, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.JOHNSON_AND_FEUERHERM_OHG, new() {
                { IndicesSymbol.DOWJONES, "IV.US30" },
                { IndicesSymbol.NASDAQ,  "IV.US100"},
                { IndicesSymbol.FTSE, "IV.GB100" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "IV.JP225" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.KARBINSEN_MARKETS_INC, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.KARBIONCAPITAL, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.MANSA_MARKETS_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.MATRIX_BROKERS, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.MATRIX_BROKERS_CORP, new() {
                { IndicesSymbol.DOWJONES, "US30.0" },
                { IndicesSymbol.NASDAQ,  "US100.0"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "DEU30.0" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.MEGALIFE_TECH_S_A_DE_C_V, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          {Broker.MERFAMATRIX_SINGAPORE_PTE_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.NINJA_HOLDINGS_PTY_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.OG_CAPITAL_FD_SA_PTY_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

        { Broker.PLUS500_UK, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "DAX30" },
                { IndicesSymbol.NIKKEI, "JP225" },
                { IndicesSymbol.HANGSENG, ""}
             } },

        { Broker.PLUS500_CY, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "DAX30" },
                { IndicesSymbol.NIKKEI, "JP225" },
                { IndicesSymbol.HANGSENG, ""}
             } },

        { Broker.PLUS500_AU, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },

        { Broker.PLUS500_AU_CFD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "AU200"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         { Broker.PLUS500_UK_CFD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "EUSTX50"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, "HK50"}
             } },


          {Broker.RADEXMARKETCOM, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          {Broker.RICH_LIMITED_FZC, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
          {Broker.SHIVER_STRAIGH_TRADING_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "USTEC"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.STARTRADER_AU_PTY_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.SWISSQUOTEMEA, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "UK100" },
                { IndicesSymbol.DAX, "DE40" },
                { IndicesSymbol.NIKKEI, "Japan225" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.TICKMILL_UK_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  "US100.cash"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.TIGERWIT_EU_TRADING_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.TRADING_POINT_MARKETS_LTD, new() {
                { IndicesSymbol.DOWJONES, "TPUS30" },
                { IndicesSymbol.NASDAQ,  "TPUS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.UFX, new() {
                { IndicesSymbol.DOWJONES, "DJD03-40-Z22.6" },
                { IndicesSymbol.NASDAQ,  "NAS100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.VIRTUAL_FOREX_CONSULTING_SERVIECES, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.WISdomTREeINVeSTMeNTSVC, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.WS_SUPREMUS_EU_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ,  ""},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.X_PRESSMONEY_TRADING_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.XPRESSMONEY_TRADING_LTD, new() {
                { IndicesSymbol.DOWJONES, "US30" },
                { IndicesSymbol.NASDAQ,  "US100"},
                { IndicesSymbol.FTSE, "" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
         {Broker.XTB, new() {
                { IndicesSymbol.DOWJONES, "US30.nas" },
                { IndicesSymbol.NASDAQ,  "US100.nas"},
                { IndicesSymbol.FTSE, "UK100.fd" },
                { IndicesSymbol.DAX, "" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             } },
        {
            Broker.IUX_MARKETS_LTD, new() {
                { IndicesSymbol.DOWJONES, "" },
                { IndicesSymbol.NASDAQ, "Us Tech 100 Index" },
                { IndicesSymbol.FTSE, "Uk 100 Index" },
                { IndicesSymbol.DAX, "Germany 40 Index" },
                { IndicesSymbol.NIKKEI, "" },
                { IndicesSymbol.HANGSENG, ""}
             }
        }
        };

        /// <summary>
        /// For each index key, the symbol spellings that may stand for it. The first DOWJONES entry
        /// is the IndicesSymbol.US30 constant rather than a literal. List.Contains compares strings
        /// exactly and case-sensitively, which is why case variants such as "GDAXIm" and "GDAXIM"
        /// are listed separately. Some spellings sit in more than one list: "IXIC" is in four lists
        /// and "JP225PROF" in two. A search from a terminal symbol back to an index therefore
        /// depends on the order in which the lists are tried.
        /// </summary>
        public static Dictionary<string, List<string>> IndicesAliasList = new()
        {
            { IndicesSymbol.DOWJONES, new List<string>(){ IndicesSymbol.US30, "USA30", "US30.cash", "USA30.cash", "US30.P", "US30.0", "GR30", "DJI", "DJA30", "DJA30 IDX", "DJA30.IDX", "WS30.IDX", "WS30", "DJIUSD", "DJD03-40-Z22.6", "DJ30", "US30PROF", "IV.US30", "DJI.INDX", "TPUS30", "_djia", "USTEC.P", "USA30.IDX" } },
            { IndicesSymbol.NASDAQ, new List<string>() { "USTEC", "NAS100" ,  "NDX100",  "UT100", "USATEC", "NDXUSD", "NS100",  "US 100 Index",  "USTECm", "NAS100.IDX",  "US100.P",  "US100.0",  "US100PROF",  "IV.US100",  "NDX.INDX",  "JP225PROF",  "TPUS100", "NASDAQ100", "_ndx100" } },
            { IndicesSymbol.FTSE, new List<string>() { "UK100", "GB100", "FTS100", "GRB100", "FTSE", "UK250", "UK100-DEC22", "EUSTX50", "IXIC", "UK100.cash", "UK100.0", "UK100PROF", "UK100.IDX", "BRITIAN100.IDX", "UTOPIAN100.IDX", "TPUK100" } },
            { IndicesSymbol.DAX, new List<string>() { "GER30", "DE30", "GER40", "DAX30", "DE40", "GDAXIm", "GER40m",  "EU DAX40 Index", "GE40", "DAX40.IDX" , "DAX40 IDX" , "GERMANY30m"  , "GERMAN40.IDX",  "GERMANY40.IDX",  "DEU30.0", "DAX30.IDX", "DAX30 DEC22", "DAX30.I-FUT" , "DE30PROF",  "IV.DE30", "DAX", "Germany40", "DAX30", "GER30.de", "GER40.de", "DE40.IDX", "TPDE30", "IXIC", "DXS30", "65_f40", "@ESF0", "GDAXI", "GDAXIM", "DE_40", "_dax", "_dax40_cash", "IKB40", "DX_M0", "DX_Z0", "DE30" } },
            { IndicesSymbol.NIKKEI, new List<string>() { "N225", "JPN225", "JP225", "JP225_STUSD", "Japan225", "JPN225m", "NI225", "NSDQ100", "NKY", "N225.rx", "NIKKEI225",  "JAPAN225.IDX",  "CHINA50.IDX",  "JPN225.0",  "JP225PROF",  "IV.JP225",  "NIKKEI",  "ASIA50.IDX",  "Japan225",  "JP225.cash",  "JP225.0",  "JP225.fs",  "JP225.IDX",  "IXIC",  "66_f40",  "JP_225",  "JAPAN_225",  "_nky",  "DXS31",  "JP_225_SPOT",  "_japan225",  "TOPIX.IDX"} },
            { IndicesSymbol.HANGSENG, new List<string>() { "HSI60", "CHN50",  "HSI", "H50100",  "IXIC",  "67_f40",  "HK50.IDX"} },
        };

        #endregion

        /// <summary>
        /// Minimum gap between two background refreshes. It is started at the beginning of each
        /// refresh, not at its end.
        /// </summary>
        private static readonly TimeSpan ServerConstsRefreshDelay = TimeSpan.FromSeconds(15);
        /// <summary>
        /// The current server constant table. It is never edited in place; a refresh swaps in a
        /// whole new dictionary through Volatile.Write, so a reader sees either the complete old
        /// table or the complete new one. It starts empty, and that empty state is what makes the
        /// first GetSpecificConst load synchronously.
        /// </summary>
        private static Dictionary<ConstType, List<string>> _serverConsts = new Dictionary<ConstType, List<string>>();
        /// <summary>
        /// Version text of the stored table. It is null until a download that came with a usable
        /// version, and it is set back to null when a table is stored without one.
        /// </summary>
        private static string _serverConstsVersion;
        /// <summary>
        /// Earliest UTC time at which GetSpecificConst may start a background refresh. It starts at
        /// DateTime.MinValue, so the first time check after the initial load passes at once.
        /// </summary>
        private static DateTime _nextServerConstsRefreshUtc = DateTime.MinValue;
        /// <summary>
        /// 0 while idle and 1 while a refresh runs. It is an int so that Interlocked.Exchange can
        /// set it and return the previous value in one atomic step.
        /// </summary>
        private static int _isRefreshingServerConsts;

        /// <summary>
        /// Returns a fresh list of the strings the server holds for constType, and never returns
        /// null. While the shared table is empty, the call blocks on a server refresh. Otherwise it
        /// answers at once from the table it already has, and when the refresh time has passed it
        /// also starts a background refresh whose result only later calls will see.
        /// </summary>
        public static List<string> GetSpecificConst(ConstType constType)
        {
            // An empty table means nothing has loaded yet, so the refresh runs on the caller's
            // thread. This branch ignores the time gate. If the server keeps failing, every call
            // repeats the network requests and returns an empty list. If a background refresh
            // already holds the flag, this call returns immediately and the caller also gets an
            // empty list.
            if (Volatile.Read(ref _serverConsts).Count == 0)
            {
                RefreshServerConsts();
            }
            else if (DateTime.UtcNow >= _nextServerConstsRefreshUtc)
            {
                // Fire and forget: the current call does not wait for it. Several callers can pass
                // the time check before the refresh moves the gate forward, and each can queue a
                // task, but the flag lets only the first of them do any work.
                Task.Run(RefreshServerConsts);
            }

            // A type the server did not send, or one stored with a null list, gives a new empty
            // list, so callers can iterate without a null check.
            if (!Volatile.Read(ref _serverConsts).TryGetValue(constType, out List<string> values) || values == null)
            {
                return new List<string>();
            }
            // Copying keeps callers from adding to or removing from the shared list. The strings
            // themselves are shared, which is harmless because strings are immutable.
            return new List<string>(values);
        }

        /// <summary>
        /// Downloads the server constants only when they may have changed, and swaps them in as a
        /// whole. Every failure is swallowed, and the previous table and version stay in place.
        /// </summary>
        private static void RefreshServerConsts()
        {
            // Exchange returns the old value. A 1 means another thread is mid-refresh, so this one
            // leaves at once without waiting for that refresh to finish.
            if (Interlocked.Exchange(ref _isRefreshingServerConsts, 1) == 1)
            {
                return;
            }
            try
            {
                // Moved forward before any network call, so a refresh that fails or throws still
                // holds off the next background attempt. For example, a refresh starting at t =
                // 100 s allows the next one at t = 115 s at the earliest.
                _nextServerConstsRefreshUtc = DateTime.UtcNow + ServerConstsRefreshDelay;

                InfoDataEntity<string> version;
                try
                {
                    // .Result blocks until the request completes, and it throws an
                    // AggregateException if the task faults. The catch below turns any such
                    // failure into an Error result, so the count check can still be tried.
                    version = RequestServerManager.GetConstsVersion().Result;
                }
                catch
                {
                    version = new InfoDataEntity<string>(Result.Error);
                }

                // A version counts only if the call succeeded and returned non-empty text.
                // Otherwise the method falls back to the count comparison, or goes straight to a
                // full download when the table is empty.
                bool hasVersion = version != null && version.Result != Result.Error && !string.IsNullOrEmpty(version.Data);

                if (hasVersion)
                {
                    // The same version with a non-empty table means nothing to download. An empty
                    // table is downloaded even when the version matches, which covers an earlier
                    // download that failed after the version was seen.
                    if (version.Data == _serverConstsVersion && Volatile.Read(ref _serverConsts).Count > 0)
                    {
                        return;
                    }
                }
                else if (Volatile.Read(ref _serverConsts).Count > 0)
                {
                    // Used only when no version is available and a table already exists. This call
                    // is outside the inner try, so if it throws, the outer catch ends the refresh
                    // without a download.
                    InfoDataEntity<int> count = RequestServerManager.GetConstCount().Result;
                    if (count.Result == Result.Error)
                    {
                        return;
                    }
                    // The server count is compared with the total number of strings held across
                    // every type, with a null list counted as zero. For example, lists of 3 and 2
                    // strings plus one null list total 5, and a server count of 5 skips the
                    // download.
                    if (count.Data == Volatile.Read(ref _serverConsts).Values.Sum(list => list == null ? 0 : list.Count))
                    {
                        return;
                    }
                }

                // Full download. It is reached with an empty table, with a new or unseen version,
                // or with a count that differs from the one held. An error or a null payload keeps
                // the old table and version.
                InfoDataEntity<Dictionary<ConstType, List<string>>> consts = RequestServerManager.GetConstList().Result;
                if (consts.Result == Result.Error || consts.Data == null)
                {
                    return;
                }
                // Readers that already hold the old dictionary keep using it. Later reads through
                // Volatile.Read get the new one.
                Volatile.Write(ref _serverConsts, consts.Data);
                // Stored after the table. When the table came through the count path, the version
                // becomes null, so the next refresh that gets a version will not match it and will
                // download the full list once more.
                _serverConstsVersion = hasVersion ? version.Data : null;
            }
            catch
            {
            }
            finally
            {
                // Runs for every early return and for any exception inside the try. Without it,
                // the first return would leave the flag at 1 and every later refresh would exit at
                // the Exchange check.
                Interlocked.Exchange(ref _isRefreshingServerConsts, 0);
            }
        }
    }
}
