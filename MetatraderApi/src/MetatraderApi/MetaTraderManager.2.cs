/*
 * Static entry point that forwards account, symbol and order calls to one MetaTrader client held
 * in a shared field. Initialize picks the client and must run before any forwarding member, since
 * those dereference the field directly. BeginConnect hooks the client's state and log events so
 * they are raised again through this class's own events. The rest are local helpers: pinging
 * candidate hosts, parsing host:port strings, finding installed terminals, writing profile and
 * chart files, copying an expert file into a terminal folder, and stopping terminal processes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MetatraderApi.Client;
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;
using MtApi;
using MtApi5;
using System.IO;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Threading.Tasks;

namespace MetatraderApi
{
    /// <summary>
    /// Static, so every caller in the process shares one active client and one set of event
    /// subscribers.
    /// </summary>
    public static class MetaTraderManager
    {
        /// <summary>
        /// Public flag that no method in this class reads or writes.
        /// </summary>
        public static bool DisconnectedbyUser = false;
        /// <summary>
        /// Null until Initialize runs; each Initialize call replaces it and leaves handlers
        /// attached to the previous client.
        /// </summary>
        private static IMetaTraderClient _client;
        public static event Action<MetatraderConnectionState> ConnectionStateChanged;
        public static event Action<string> OnLog;

        /// <summary>
        /// Reads the client directly, so it throws NullReferenceException before Initialize has
        /// run.
        /// </summary>
        public static bool IsConnected => _client.IsConnected();

        public static bool WasConnected => _client.WasConnected;

        /// <summary>
        /// Public lock object that no method in this class takes.
        /// </summary>
        public static object LockMt4LocalConnecting = new object();

        /// <summary>
        /// Each name is looked up once, when the type is first initialized. SetBottyProfile uses
        /// BOTTY_PROFILE as a folder name and the chart and order names as file names; the MT4, MT5
        /// and variant names are appended to a resource prefix to pick embedded content.
        /// </summary>
        public static readonly string BOTTY_PROFILE = Compression.StringLookup.LookupString(30390);
        public static readonly string BOTTY_FILE_CHART = Compression.StringLookup.LookupString(30056);
        public static readonly string BOTTY_FILE_CHART_MT4 = Compression.StringLookup.LookupString(30341);
        public static readonly string BOTTY_FILE_CHART_MT5 = Compression.StringLookup.LookupString(30020);
        public static readonly string BOTTY_FILE_CHART_MT5_TRADE_360 = Compression.StringLookup.LookupString(30040);
        public static readonly string BOTTY_FILE_CHART_MT5_DERIV = Compression.StringLookup.LookupString(30376);
        public static readonly string BOTTY_FILE_ORDER = Compression.StringLookup.LookupString(30351);
        public static readonly string BOTTY_FILE_ORDER_MT4 = Compression.StringLookup.LookupString(30069);
        public static readonly string BOTTY_FILE_ORDER_MT5 = Compression.StringLookup.LookupString(30364);

        /// <summary>
        /// Used only by the helpers that type-test the client against the legacy MT4 and MT5
        /// classes.
        /// </summary>
        private static IMetaTraderClient Instance
        {
            get { return _client; }
        }

        /// <summary>
        /// Hooks the client's events, then starts the connection; errorMessage is whatever the
        /// client reports.
        /// </summary>
        public static void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443)
        {
            errorMessage = string.Empty;

            // With no client, or with port 0, it returns at once and errorMessage stays empty, so
            // the caller cannot tell this apart from a clean start.
            if (_client == null || port == 0)
            {
                return;
            }

            // Removing each handler before adding it keeps repeated BeginConnect calls from
            // stacking handlers, so each client event is forwarded once.
            _client.ConnectionStateChanged -= OnOnConnectionStateChanged;
            _client.ConnectionStateChanged += OnOnConnectionStateChanged;
            _client.OnLog -= OnOnLog;
            _client.OnLog += OnOnLog;

            _client.BeginConnect(server, username, password, out errorMessage, port);
        }

        public static void Reconnect(string host, int port)
        {
            _client.Reconnect(host, port);
        }

        public static void DisconnectClient()
        {
            _client.DisconnectClient();
        }

        public static bool SymbolExist(string symbol)
        {
            return _client.SymbolExist(symbol);
        }

        /// <summary>
        /// Rounded to two decimals with Math.Round's default banker's rounding: 1234.5678 gives
        /// 1234.57, and 0.125 gives 0.12.
        /// </summary>
        public static double GetAccountBalance()
        {
            return Math.Round(_client.AccountBalance(), 2);
        }

        public static double GetAccountEquity()
        {
            return Math.Round(_client.AccountEquity(), 2);
        }

        public static string GetAccountNumber()
        {
            return _client.GetAccountNumber();
        }

        public static string GetAccountServer()
        {
            return _client.AccountServer();
        }

        public static List<string> GetAllSymbols()
        {
            // Materialised into a new list on each call, so callers may change it freely.
            return _client.GetAllSymbols().ToList();
        }

        public static BrokerCompanyWrap[] GetBrokerCompany(string search)
        {
            return _client.GetBrokerCompany(search);
        }

        public static double GetBrokerPairLotStep(string symbol)
        {
            return _client.GetLotStep(symbol);
        }

        public static double GetBrokerSpread(string symbol)
        {
            return _client.GetBrokerSpread(symbol);
        }


        public static double GetContractSize(string symbol)
        {
            return _client.GetContractSize(symbol);
        }

        public static double GetDigitCount(string symbol)
        {
            return _client.GetDigitCount(symbol);
        }

        /// <summary>
        /// Pings each host in turn, not in parallel, so with four hosts that do not answer at the
        /// default 1500 ms this can take about 6 seconds. Only the Host part is pinged; the port is
        /// ignored by ICMP. Despite the name it picks no winner: it returns every responding host
        /// with its round-trip time in milliseconds and leaves the choice to the caller.
        /// </summary>
        public static (bool, Dictionary<HostModel, long>) GetFastestHost(List<HostModel> hosts, int timeOutMs = 1500)
        {
            PingReply reply = null;
            bool success = false;
            Dictionary<HostModel, long> data = new Dictionary<HostModel, long>();

            foreach (var hostwithPort in hosts)
            {
                try
                {
                    var ping = new Ping();
                    // Any exception, such as a name that does not resolve, is swallowed and that
                    // host is skipped. If two HostModel entries compare equal, the second Add
                    // throws and the catch drops it.
                    reply = ping.Send(hostwithPort.Host, timeOutMs);
                    success = reply.Status == IPStatus.Success;

                    if (success)
                        data.Add(hostwithPort, reply.RoundtripTime);
                }
                catch
                {
                    // ignored
                }
            }

            // An empty result is reported as (false, null) rather than an empty dictionary, so
            // callers must check the flag before using the dictionary.
            if (data.Count == 0)
                return (false, null);
            return (true, data);
        }

        /// <summary>
        /// Parses each "host" or "host:port" entry. For example, "a" gives ("a", 443) and "a:8443"
        /// gives ("a", 8443). "a:x" is dropped because the port is not numeric, and "a:1:2" gives
        /// ("a", 1) because only the first two split parts are read. A null entry throws.
        /// </summary>
        public static List<HostModel> PaseHostPort(string[] hosts)
        {
            var result = new List<HostModel>();

            for (var i = 0; i < hosts.Length; i++)
            {
                var host = hosts[i];

                if (!host.Contains(":"))
                {
                    result.Add(new HostModel(host, 443));
                    continue;
                }

                if (host.Contains(":"))
                {
                    var selfHostsHostos = host.Split(':')[0]; 
                    var port = host.Split(':')[1]; 

                    bool isNum = int.TryParse(port, out int porNum);

                    if (isNum)
                        result.Add(new HostModel(selfHostsHostos, porNum));
                }
            }

            return result;
        }

        public static IMetatraderOrder GetHistoricOrder(long orderNumber)
        {
            return _client.GetHistoricOrder(orderNumber);
        }

        public static double GetMaximumLot(string symbol)
        {
            return _client.GetMaximumLot(symbol);
        }

        public static double GetMinLot(string symbol)
        {
            return _client.GetMinLot(symbol);
        }

        public static int GetOrderCount()
        {
            return _client.GetOpenOrdersCount();
        }

        public static int GetProfitCalculationMode(string symbol)
        {
            return _client.GetProfitCalculationMode(symbol);
        }

        public static string GetProfitCalculationModeString(string symbol)
        {
            return _client.GetProfitCalculationModeString(symbol);
        }

        /// <summary>
        /// Forwards the lookup of an order that is still open; OrderClosePartial uses it to fetch
        /// the order left over after a partial close.
        /// </summary>
        public static IMetatraderOrder GetRunningOrder(long orderNumber)
        {
            return _client.GetRunningOrder(orderNumber);
        }

        /// <summary>
        /// Forwards to the client's MarketInfo; actionType selects which value is read, and the two
        /// flags pass through unchanged.
        /// </summary>
        public static double GetSymbolValue(string symbol, ACTION_TYPE actionType, bool ignoreDisabledPair = false, bool wait = true)
        {
            return _client.MarketInfo(symbol, actionType, ignoreDisabledPair, wait);
        }

        public static bool IsInvestor()
        {
            return _client.IsInvestor();
        }

        public static double GetTickSize(string symbol)
        {
            return _client.GetTickSize(symbol);
        }

        public static double GetTickValue(string symbol)
        {
            return _client.GetTickValue(symbol);
        }

        public static string GetWalletSymbol()
        {
            return _client.GetWalletSymbol();
        }

        /// <summary>
        /// With isLegacy set, the Client.Legacy classes are built through Legacy_Logic; otherwise
        /// the unqualified client class names are used. ShowSymbol, ShowChart and
        /// IsPairDisabled(bool) type-test only against the Client.Legacy classes and fall back to
        /// their default results for any other client.
        /// </summary>
        public static void Initialize(bool isMt4, bool isLegacy = false)
        {
            if (isLegacy)
            {
                Legacy_Logic(isMt4);
                return;
            }
            else
            {
                if (isMt4)
                {
                    _client = new Metatrader4Client();
                }
                else
                {
                    _client = new Metatrader5Client();
                }
            }
        }

        public static bool IsPairDisabled(string symbol)
        {
            return _client.IsPairDisabled(symbol);
        }

        /// <summary>
        /// Tries a market close first. If the close returns false it tries a cancel instead, which
        /// covers pending orders. If the close throws, a cancel is tried; a successful cancel
        /// returns true and hides the exception.
        /// </summary>
        public static bool OrderClose(long orderNumber)
        {
            bool result = false;
            try
            {
                result = _client.OrderClose(orderNumber);
                if (result)
                {
                    return result;
                }

                result = _client.OrderCancel(orderNumber);
                return result;
            }
            catch
            {
                // When the cancel also fails, the original close exception is rethrown. An
                // exception from the cancel itself replaces it.
                result = _client.OrderCancel(orderNumber);
                if (result == false)
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Returns the ticket of the order that remains open after a partial close, or 0 when the
        /// partial close fails or no new ticket can be read.
        /// </summary>
        public static long OrderClosePartial(long orderNumber, double lotClose)
        {
            bool success = _client.OrderClosePartially(orderNumber, lotClose);

            if (!success)
            {
                return 0;
            }

            var historicOrder = _client.GetHistoricOrder(orderNumber);
            // The remaining ticket is read from the closed order's comment. For example, the
            // comment "partial close to 12345" yields 12345, which is looked up as a running order
            // and its Ticket returned. A comment without that text, or with a non-numeric
            // remainder, returns 0.
            bool checkIfOrderStillOpenOrCreated = historicOrder.Comment.Contains("partial close to ");
            if (checkIfOrderStillOpenOrCreated)
            {
                // The ticket is parsed as long, so tickets above int.MaxValue are read as well.
                bool number = long.TryParse(historicOrder.Comment.Replace("partial close to ", string.Empty), out var number2);

                if (number)
                {
                    IMetatraderOrder metatraderOrder = _client.GetRunningOrder(number2);
                    return metatraderOrder.Ticket;
                }
            }

            return 0;
        }

        public static IMetatraderOrder[] GetAllOpenedOrders()
        {
            return _client.GetAllOpenedOrders();
        }

        public static bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp,
            DateTime newExpiration)
        {
            return _client.OrderModify(orderNumber, newPrice, newStopLoss, newTp, newExpiration);
        }


        public static long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots,
            double itemSymbolValue, double itemStopLoss, double itemTp1, string comment, DateTime expiration,
            int slippage)
        {
            return _client.OrderSend(itemSymbol, tradeOperation, itemLots, itemSymbolValue, itemStopLoss, itemTp1,
                comment, expiration, slippage);
        }

        /// <summary>
        /// Each event delegate is copied to a local before the null check, so a handler removed
        /// between the check and the call cannot cause a null invocation. Subscribers first get the
        /// new state, then a log line naming it.
        /// </summary>
        private static void OnOnConnectionStateChanged(MetatraderConnectionState connectionState)
        {
            var holdconnectionStateChanged = ConnectionStateChanged;

            if (holdconnectionStateChanged != null)
                holdconnectionStateChanged(connectionState);

            var onLog = OnLog;

            if (onLog != null) onLog("OnConnectionStateChanged " + connectionState);
        }

        private static void OnOnLog(string log)
        {
            var onLog = OnLog;

            if (onLog == null)
                return;

            onLog(log);
        }

        /// <summary>
        /// Walks symbols in the client's order and makes one IsPairDisabled call per symbol until
        /// one is enabled. Returns null when the list is empty or every symbol is disabled.
        /// </summary>
        public static string? GetFirstEnabledPair()
        {
            foreach (var symbol in GetAllSymbols())
            {
                bool symbolDesabled = IsPairDisabled(symbol);
                if(!symbolDesabled)
                    return symbol;
            }

            return null;
        }

        /// <summary>
        /// Calls ShowSymbol for every symbol and ignores each result, so it silently does nothing
        /// for non-legacy clients.
        /// </summary>
        public static void ShowAllSymbols()
        {
            foreach (var symbol in GetAllSymbols())
            {
                ShowSymbol(symbol);
            }
        }

        /// <summary>
        /// Returns false when the active client is neither legacy class.
        /// </summary>
        public static bool ShowSymbol(string symbol)
        {
            var metatrader4Client = Instance as Client.Legacy.Metatrader4Client;
            if (metatrader4Client != null)
                return metatrader4Client.SelectSymbol(symbol);

            var metatrader5Client = Instance as Client.Legacy.Metatrader5Client;
            if (metatrader5Client != null)
                return metatrader5Client.SelectSymbol(symbol);

            return false;
        }

        /// <summary>
        /// Returns -1 when the active client is neither legacy class.
        /// </summary>
        public static long ShowChart(string symbol, bool force = true)
        {
            var metatrader4Client = Instance as Client.Legacy.Metatrader4Client;
            if (metatrader4Client != null)
                return metatrader4Client.ShowChart(symbol, force);

            var metatrader5Client = Instance as Client.Legacy.Metatrader5Client;
            if (metatrader5Client != null)
                return metatrader5Client.ShowChart(symbol, force);

            return -1;
        }

        /// <summary>
        /// Differs from IsPairDisabled(string) only by parameter type, so a call with a bool
        /// argument binds here and goes to the legacy client's own check.
        /// </summary>
        public static bool IsPairDisabled(bool close = true)
        {
            var metatrader4Client = Instance as Client.Legacy.Metatrader4Client;
            if (metatrader4Client != null)
                return metatrader4Client.IsPairDisabled(close);

            var metatrader5Client = Instance as Client.Legacy.Metatrader5Client;
            if (metatrader5Client != null)
                return metatrader5Client.IsPairDisabled(close);

            return false;
        }

        /// <summary>
        /// Maps each of the six action types one-to-one. Any other value throws, whereas
        /// GetTradeOperation falls back to OP_BUY for the same input.
        /// </summary>
        public static ENUM_ORDER_TYPE GetOrderTypeMQL5(ACTION_TYPE tradeOperation)
        {
            switch (tradeOperation)
            {
                case ACTION_TYPE.SELL:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL;
                case ACTION_TYPE.BUY:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_BUY;
                case ACTION_TYPE.SELL_LIMIT:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL_LIMIT;
                case ACTION_TYPE.BUY_LIMIT:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_BUY_LIMIT;
                case ACTION_TYPE.BUY_STOP:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_BUY_STOP;

                case ACTION_TYPE.SELL_STOP:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL_STOP;

                default:
                    throw new ArgumentOutOfRangeException(Compression.StringLookup.LookupString(29592), tradeOperation, null);
            }
        }

        #region MT4_Helpers

        /// <summary>
        /// Scans the subfolders of one folder under the roaming AppData path and returns the
        /// terminals whose executable is found. Returns an empty list when that folder is missing.
        /// </summary>
        public static List<MetatraderPaths> GetMetatraderInstalledList()
        {
            List<MetatraderPaths> result = new List<MetatraderPaths>();

            var appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var appdataPathMetaquotes = Path.Combine(appdataPath, Compression.StringLookup.LookupString(29577));
            bool metaquotes = Directory.Exists(appdataPathMetaquotes);

            if (metaquotes == false)
                return result;

            var dirsOnFileDir = Directory.GetDirectories(appdataPathMetaquotes);

            foreach (var dir in dirsOnFileDir)
            {
                //check mt5
                bool isMT4 = true;
                bool hasMt4Folder = Directory.Exists(Path.Combine(dir, Compression.StringLookup.LookupString(29621)));
                if (!hasMt4Folder)
                {
                    var isMT5 = Directory.Exists(Path.Combine(dir, Compression.StringLookup.LookupString(29616)));
                    if (isMT5)
                    {
                        isMT4 = false;
                    }
                }
                var configIniFullPath = Path.Combine(dir, Compression.StringLookup.LookupString(29611));
                if (File.Exists(configIniFullPath) == true)
                {
                    using (var file = new StreamReader(configIniFullPath))
                    {
                        // The whole file content is used verbatim as the install path and combined
                        // with the executable name. The entry is added only when that executable
                        // exists.
                        var text = file.ReadToEnd();
                        var exeLocation = Path.Combine(text, (isMT4) ? Compression.StringLookup.LookupString(29649) : (Compression.StringLookup.LookupString(29600)));
                        if (File.Exists(exeLocation))
                        {
                            result.Add(new MetatraderPaths(text, exeLocation, dir, isMT4));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the text of an embedded resource, or an empty string when no resource has that
        /// name.
        /// </summary>
        public static string GetString(System.Reflection.Assembly assembly, string name)
        {
            var stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
                return string.Empty;
            return new StreamReader(stream).ReadToEnd();
        }

        /// <summary>
        /// Reads from the assembly that called this overload, which is this assembly when
        /// SetBottyProfile calls it.
        /// </summary>
        public static string GetString(string name)
        {
            var result = GetString(System.Reflection.Assembly.GetCallingAssembly(), name);
            return result;
        }

        /// <summary>
        /// Writes two profile files from embedded resources into the terminal's local folder, then
        /// rewrites the chart settings file. The profile step runs only when the profiles folder
        /// exists, and the settings step only when that file exists; each can run without the
        /// other.
        /// </summary>
        public static void SetBottyProfile(string mtAppLocalPath, bool mt4, bool specialCaseTrade360,
            bool isDeriv)
        {
            string profilesPath = Path.Combine(mtAppLocalPath, (mt4) ? Compression.StringLookup.LookupString(29679) : (Compression.StringLookup.LookupString(29636)));

            var exist = Directory.Exists(profilesPath);
            if (exist)
            {
                var botyProfilePath = Path.Combine(profilesPath, BOTTY_PROFILE);

                bool isExit = Directory.Exists(botyProfilePath);

                // Creates the profile folder on first use; both files are then created or
                // overwritten with File.CreateText.
                if (isExit == false)
                    Directory.CreateDirectory(botyProfilePath);


                using (var file = File.CreateText(Path.Combine(botyProfilePath, BOTTY_FILE_CHART)))
                {
                    // The chart content starts as the MT4 or MT5 resource. The trade-360 flag
                    // replaces it, and isDeriv replaces it last, so isDeriv wins when both flags
                    // are set. A missing resource writes an empty file.
                    var chart = GetString(Compression.StringLookup.LookupString(29670) + ((mt4) ? BOTTY_FILE_CHART_MT4 : BOTTY_FILE_CHART_MT5));

                    if (specialCaseTrade360)
                    {
                        chart = GetString(Compression.StringLookup.LookupString(29670) + BOTTY_FILE_CHART_MT5_TRADE_360);
                    }
                    if(isDeriv)
                    {
                        chart = GetString(Compression.StringLookup.LookupString(29670) + BOTTY_FILE_CHART_MT5_DERIV);
                    }
                    file.Write(chart);
                }
                using (var file = File.CreateText(Path.Combine(botyProfilePath, BOTTY_FILE_ORDER)))
                {
                    var chart = GetString(Compression.StringLookup.LookupString(29670) + ((mt4) ? BOTTY_FILE_ORDER_MT4 : BOTTY_FILE_ORDER_MT5));
                    file.Write(chart);
                }
            }

            var chartsPath = Path.Combine(mtAppLocalPath, (mt4) ? Compression.StringLookup.LookupString(29494) : (Compression.StringLookup.LookupString(29448)));

            if (File.Exists(chartsPath) == false)
                return;


            string chartIni = File.ReadAllText(chartsPath);
            bool resetAllChart = false;
            bool isMt5 = mt4 == false;

            string chartsData = string.Empty;

            // For MT5, the file is edited line by line. For MT4, the whole file is replaced with a
            // fixed string in the else branch.
            if (isMt5)
            {
                // A missing section is appended. Appending the second one also sets resetAllChart,
                // which turns off the per-line replacements below.
                if (chartIni.Contains(Compression.StringLookup.LookupString(29533)) == false)
                    chartIni += Compression.StringLookup.LookupString(29524);
                if (chartIni.Contains(Compression.StringLookup.LookupString(29550)) == false)
                {
                    chartIni += Compression.StringLookup.LookupString(29540);
                    resetAllChart = true;
                }

                // One looked-up substring is replaced with the same string that is later appended
                // after each kept line, and the text is then split on '\n', so every output line
                // ends with that string.
                var splitedIni = chartIni.Replace(Compression.StringLookup.LookupString(29753), Compression.StringLookup.LookupString(29751)).Split('\n');
                foreach (var inilLine in splitedIni)
                {
                    // This replacement always applies, even when resetAllChart is set.
                    if (inilLine.Contains(Compression.StringLookup.LookupString(29749)))
                    {
                        chartsData += Compression.StringLookup.LookupString(29737);
                        continue;
                    }

                    // Each matching line is replaced by a fixed looked-up string, and the first
                    // matching rule wins. The last rule skips lines that also contain the section
                    // text checked above.
                    if (resetAllChart == false)
                    {
                        if (inilLine.Contains(Compression.StringLookup.LookupString(29774)))
                        {
                            chartsData += Compression.StringLookup.LookupString(29823);
                            continue;
                        }
                        if (inilLine.Contains(Compression.StringLookup.LookupString(29803)))
                        {
                            chartsData += Compression.StringLookup.LookupString(29795);
                            continue;
                        }
                        if (inilLine.Contains(Compression.StringLookup.LookupString(30102)))
                        {
                            chartsData += Compression.StringLookup.LookupString(30094);
                            continue;
                        }
                        if (inilLine.Contains(Compression.StringLookup.LookupString(30081)))
                        {
                            chartsData += Compression.StringLookup.LookupString(30137);
                            continue;
                        }
                        if (inilLine.Contains(Compression.StringLookup.LookupString(30124)) && inilLine.Contains(Compression.StringLookup.LookupString(29533)) == false)
                        {
                            chartsData += Compression.StringLookup.LookupString(30118);
                            continue;
                        }
                    }

                    chartsData += inilLine + Compression.StringLookup.LookupString(29751);
                }
            }
            else
            {
                chartsData = Compression.StringLookup.LookupString(30171);
            }

            // Overwrites the settings file with the rebuilt text.
            File.WriteAllText(chartsPath, chartsData);
        }

        /// <summary>
        /// Stops every process with the terminal's process name whose main module path contains
        /// terminalPath as a case-sensitive substring. This can match several installs whose paths
        /// share that prefix.
        /// </summary>
        public static void KillTerminal(string terminalPath, bool isMt4)
        {
            var searchName = (isMt4) ? (Compression.StringLookup.LookupString(30157)) : (Compression.StringLookup.LookupString(30148));

            var processes = Process.GetProcessesByName(searchName);
            for (var i = 0; i < processes.Length; i++)
            {
                var clientTerminal = processes[i];
                var processLocation = clientTerminal.MainModule.FileName;
                var compare = processLocation.Contains(terminalPath);

                if (compare)
                {
                    KillProcessSynchronous(clientTerminal);
                }
            }
        }

        /// <summary>
        /// Blocks the caller for at most about 2000 ms. The background task asks the main window to
        /// close, kills the process if that request is not sent, and then waits for exit.
        /// </summary>
        public static void KillProcessSynchronous(this Process process)
        {
            // randomnly this task keep running for more than 2s
            Task taskCloseGracefully = null;

            taskCloseGracefully = new Task(() =>
            {
                if (process.CloseMainWindow() == false)
                    process.Kill();
                process.WaitForExit();
            });
            taskCloseGracefully.Start();

            bool hasCloseGracefully = false;
            // Waits synchronously, via .Result, for whichever finishes first: the close task or a
            // 2000 ms delay.
            hasCloseGracefully = Task.WhenAny(taskCloseGracefully, Task.Delay(2000)).Result == taskCloseGracefully;

            if (hasCloseGracefully)
                return;
            
            // On timeout the process is killed directly; the background task is not cancelled and
            // may still be waiting.
            process.Kill();
        }

        /// <summary>
        /// Copies the expert file from the first Program Files folder whose path contains a
        /// looked-up name into the terminal's local expert folder. It uses the x86 folder for MT4
        /// and the 64-bit folder otherwise. Returns true when the file is copied or already there,
        /// and false when the target folder or source file is missing. Any exception also returns
        /// false, including the ArgumentNullException from Path.Combine when no Program Files
        /// folder matches.
        /// </summary>
        public static bool TryAddMtApiExpert(string mtAppLocalPath, bool MT4)
        {
            try
            {
                if (MT4)
                {
                    mtAppLocalPath = Path.Combine(mtAppLocalPath, Compression.StringLookup.LookupString(30188));
                }
                else
                {
                    mtAppLocalPath = Path.Combine(mtAppLocalPath, Compression.StringLookup.LookupString(30201));
                }

                var appdataPath = Environment.GetFolderPath(MT4 ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles);

                var dirs = Directory.GetDirectories(appdataPath);

                string searchIfContains = (MT4) ? (Compression.StringLookup.LookupString(29976)) : (Compression.StringLookup.LookupString(29983));
                var folder = dirs.FirstOrDefault(dir => dir.Contains(searchIfContains));

                var exist = Directory.Exists(mtAppLocalPath);

                if (!exist)
                {
                    return false;
                }

                var searchFile = Path.Combine(folder, (MT4) ? Compression.StringLookup.LookupString(29994) : (Compression.StringLookup.LookupString(30013)));

                var fileStreamDosntExist = File.Exists(searchFile) == false;
                if (fileStreamDosntExist)
                {
                    return false;
                }

                var innerFileTarget = Path.Combine(mtAppLocalPath, (MT4) ? (Compression.StringLookup.LookupString(29959)) : (Compression.StringLookup.LookupString(29970)));

                var isFileExist = File.Exists(innerFileTarget);

                // An existing target is kept as is and not refreshed from the source.
                if (isFileExist)
                {
                    return true;
                }

                File.Copy(searchFile, Path.Combine(mtAppLocalPath, (MT4) ? (Compression.StringLookup.LookupString(29959)) : (Compression.StringLookup.LookupString(29970))), true);

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Maps action types to MT4 trade operations. An unmapped value becomes OP_BUY rather than
        /// throwing.
        /// </summary>
        public static TradeOperation GetTradeOperation(ACTION_TYPE actionType)
        {
            switch (actionType)
            {
                case ACTION_TYPE.SELL:
                    return TradeOperation.OP_SELL;
                case ACTION_TYPE.BUY:
                    return TradeOperation.OP_BUY;
                case ACTION_TYPE.SELL_LIMIT:
                    return TradeOperation.OP_SELLLIMIT;
                case ACTION_TYPE.BUY_LIMIT:
                    return TradeOperation.OP_BUYLIMIT;
                case ACTION_TYPE.BUY_STOP:
                    return TradeOperation.OP_BUYSTOP;
                case ACTION_TYPE.SELL_STOP:
                    return TradeOperation.OP_SELLSTOP;
                default:
                    return TradeOperation.OP_BUY;
            }
        }

        /// <summary>
        /// Chooses the price side: sell, sell limit and sell stop read the bid, while buy, buy
        /// limit and buy stop read the ask. Any other value defaults to the bid.
        /// </summary>
        public static MarketInfoModeType GetMarketInfoModeType(ACTION_TYPE actionType)
        {
            switch (actionType)
            {
                case ACTION_TYPE.SELL:
                    return MarketInfoModeType.MODE_BID;
                case ACTION_TYPE.BUY:
                    return MarketInfoModeType.MODE_ASK;
                case ACTION_TYPE.SELL_LIMIT:
                    return MarketInfoModeType.MODE_BID;
                case ACTION_TYPE.BUY_LIMIT:
                    return MarketInfoModeType.MODE_ASK;
                case ACTION_TYPE.BUY_STOP:
                    return MarketInfoModeType.MODE_ASK;
                case ACTION_TYPE.SELL_STOP:
                    return MarketInfoModeType.MODE_BID;
                default:
                    return MarketInfoModeType.MODE_BID;
            }
        }

        /// <summary>
        /// Builds the explicitly qualified legacy clients, so the type tests in ShowSymbol,
        /// ShowChart and IsPairDisabled(bool) succeed.
        /// </summary>
        private static void Legacy_Logic(bool isMt4)
        {
            if (isMt4 == false)
            {
                _client = new Client.Legacy.Metatrader5Client();
            }
            else
            {
                _client = new Client.Legacy.Metatrader4Client();
            }
        }
    }
}
