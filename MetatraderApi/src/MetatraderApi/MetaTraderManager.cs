/*
 * Static facade over one active trading client. Initialize picks an MT4, MT5, legacy or cTrader
 * client, and most other members forward straight to it, so Initialize must run before them.
 * TryConnectMetatraderWithHosts parses host strings and ranks them by TCP connect time through
 * GetFastestHost, which caches results per host set for five minutes under a lock. It then calls
 * BeginConnect on each host in turn, falling back to plain list order. The client's state and log
 * events are relayed through this class's static events. Other members handle local terminal
 * installs: finding them, writing chart profiles from embedded resources, copying an expert file
 * and killing terminal processes.
 */
using System.Net.NetworkInformation;
using MtApi;
using MtApi5;
using TradingAPI.MT4Server;
using OpenAPI.Net.Auth;
using System.Net.Sockets;
using System.Collections.Concurrent;
using System.Reflection;
using System.Diagnostics;
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;

namespace MetatraderApi;

public static class MetaTraderManager
{
    /// <summary>
    /// Set to true just before an investor login is disconnected in TryConnectMetatraderWithHosts;
    /// nothing in this class sets it back to false.
    /// </summary>
    public static bool DisconnectedbyUser = false;
    public static object LockMt4LocalConnecting;

    public static readonly string BOTTY_PROFILE;
    public static readonly string BOTTY_FILE_CHART;
    public static readonly string BOTTY_FILE_CHART_MT4;
    public static readonly string BOTTY_FILE_CHART_MT5;
    public static readonly string BOTTY_FILE_CHART_MT5_TRADE_360;
    public static readonly string BOTTY_FILE_CHART_MT5_DERIV;
    public static readonly string BOTTY_FILE_ORDER;
    public static readonly string BOTTY_FILE_ORDER_MT4;
    public static readonly string BOTTY_FILE_ORDER_MT5;
    
    /// <summary>
    /// Assigns the profile and file-name constants and builds the host cache state. The cache
    /// fields are set here rather than inline, so they are ready before any static method of the
    /// class runs.
    /// </summary>
    static MetaTraderManager()
    {
        BOTTY_PROFILE = "botty";
        BOTTY_FILE_CHART = "botty_chart";
        BOTTY_FILE_CHART_MT4 = "botty_chart_mt4";
        BOTTY_FILE_CHART_MT5 = "botty_chart_mt5";
        BOTTY_FILE_CHART_MT5_TRADE_360 = "botty_chart_trade360";
        BOTTY_FILE_CHART_MT5_DERIV = "botty_chart_deriv";
        BOTTY_FILE_ORDER = "botty_order";
        BOTTY_FILE_ORDER_MT4 = "botty_order_mt4";
        BOTTY_FILE_ORDER_MT5 = "botty_order_mt5";

        LockMt4LocalConnecting = new object();

        s_hostCacheLock = new object();
        s_hostCache = new Dictionary<
            string,
            (Dictionary<HostModel, long> fastest, DateTime expiresUtc)
        >();
        s_cacheTtl = TimeSpan.FromMinutes(5);
    }

    /// <summary>
    /// Returns true only for two specific codes from each of the MT4 and MT5 server exception
    /// types. Any other exception type or code gives false.
    /// </summary>
    public static bool IsAccountFatalError(Exception ex)
    {
        if (ex is ServerException me4)
            return me4.Code == (ErrorCode)6
                || me4.Code == (ErrorCode)7;

        if (ex is mtapi.mt5.ServerException me5)
            return me5.Code == (mtapi.mt5.ErrorCode)10035
                || me5.Code == (mtapi.mt5.ErrorCode)10033;

        return false;
    }

    /// <summary>
    /// The single client instance shared by every forwarding member. It is null until Initialize
    /// runs, and most members dereference it without a check.
    /// </summary>
    private static IMetaTraderClient metaTraderClient1;
    public static event Action<MetatraderConnectionState> ConnectionStateChanged;
    private static IMetaTraderClient metaTraderClient => metaTraderClient1;
    
    /// <summary>
    /// Null-safe: before Initialize this reads false instead of throwing.
    /// </summary>
    public static bool IsConnected => metaTraderClient?.IsConnected() == true;
    public static bool WasConnected => metaTraderClient.WasConnected;

    /// <summary>
    /// Does nothing when no client exists or port is 0, leaving errorMessage empty. Each handler is
    /// removed before it is added, so repeated connect attempts on the same client leave exactly
    /// one subscription rather than a growing chain of duplicate callbacks.
    /// </summary>
    public static void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443, Token token = null)
    {
        errorMessage = string.Empty;
        if (metaTraderClient != null && port != 0)
        {
            metaTraderClient.ConnectionStateChanged -= OnConnectionStateChanged;
            metaTraderClient.ConnectionStateChanged += OnConnectionStateChanged;
            metaTraderClient.OnLog -= OnClientLog;
            metaTraderClient.OnLog += OnClientLog;
            metaTraderClient.BeginConnect(server, username, password, out errorMessage, port, token);
        }
    }

    public static void Reconnect(string host, int port)
    {
        metaTraderClient.Reconnect(host, port);
    }

    public static bool IsCtrader()
    {
        if (metaTraderClient is CTraderClient)
        {
            return true;
        }

        return false;
    }

    public static bool CTradeSetAccountID(CTraderAccount account)
    {
        if (metaTraderClient is CTraderClient c)
        {
            return c.CTradeSetAccountID(account);
        }

        return false;
    }

    public static void DisconnectClient()
    {
        metaTraderClient.DisconnectClient();
    }

    public static bool SymbolExist(string symbol)
    {
        return metaTraderClient.SymbolExist(symbol);
    }

    /// <summary>
    /// Rounds to two decimals, e.g. 1234.5678 becomes 1234.57; GetAccountEquity does the same.
    /// </summary>
    public static double GetAccountBalance()
    {
        return Math.Round(metaTraderClient.AccountBalance(), 2);
    }

    public static double GetAccountEquity()
    {
        return Math.Round(metaTraderClient.AccountEquity(), 2);
    }

    public static string GetAccountNumber()
    {
        return metaTraderClient.GetAccountNumber();
    }

    public static string GetAccountServer()
    {
        return metaTraderClient.AccountServer();
    }

    public static List<string> GetAllSymbols()
    {
        var allSymbols = metaTraderClient.GetAllSymbols();
        return allSymbols.ToList();
    }

    public static BrokerCompanyWrap[] GetBrokerCompany(string search)
    {
        return metaTraderClient.GetBrokerCompany(search);
    }

    public static double GetBrokerPairLotStep(string symbol)
    {
        return metaTraderClient.GetLotStep(symbol);
    }

    public static double GetBrokerSpread(string symbol)
    {
        return metaTraderClient.GetBrokerSpread(symbol);
    }

    public static double GetContractSize(string symbol)
    {
        return metaTraderClient.GetContractSize(symbol);
    }

    /// <summary>
    /// Blocks the calling thread until the async download finishes.
    /// </summary>
    public static PriceBarData[] DownloadPriceHistory(string symbol, DateTime from, DateTime to, int timeframeMinutes)
    {
        return metaTraderClient.DownloadPriceHistoryAsync(symbol, from, to, timeframeMinutes).GetAwaiter().GetResult();
    }

    public static Task<PriceBarData[]> DownloadPriceHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes)
    {
        return metaTraderClient.DownloadPriceHistoryAsync(symbol, from, to, timeframeMinutes);
    }

    public static DateTime GetServerTime()
    {
        return metaTraderClient.GetServerTime();
    }

    public static double GetDigitCount(string symbol)
    {
        return metaTraderClient.GetDigitCount(symbol);
    }

    /// <summary>
    /// Sorting by host and then port makes the key independent of input order: [b:443, a:443] and
    /// [a:443, b:443] both give "a:443;b:443", so both hit the same cache entry.
    /// </summary>
    private static string BuildHostSignature(List<HostModel> hosts)
    {
        // Order host:port pairs to create stable signature
        return string.Join(
            ";",
            hosts.OrderBy(h => h.Host).ThenBy(h => h.Port).Select(h => h.Host + ":" + h.Port)
        );
    }

    /// <summary>
    /// Guards every read and write of s_hostCache, since GetFastestHost may run on several threads.
    /// </summary>
    private static readonly object s_hostCacheLock;

    /// <summary>
    /// Maps a host signature to the reachable hosts with their connect times in milliseconds, plus
    /// an absolute UTC expiry.
    /// </summary>
    private static readonly Dictionary<
        string,
        (Dictionary<HostModel, long> fastest, DateTime expiresUtc)
    > s_hostCache;

    private static readonly TimeSpan s_cacheTtl;

    public static void InvalidateHostCache()
    {
        lock (s_hostCacheLock)
        {
            s_hostCache.Clear();
        }
    }

    /// <summary>
    /// Removes only the entry whose signature matches this exact list. An empty or null list is
    /// ignored.
    /// </summary>
    public static void InvalidateHostCache(List<HostModel> hosts)
    {
        if (hosts == null || hosts.Count == 0)
            return;

        var sig = BuildHostSignature(hosts);
        lock (s_hostCacheLock)
        {
            s_hostCache.Remove(sig);
        }
    }

    /// <summary>
    /// Returns a map from each reachable host to its TCP connect time in milliseconds, or (false,
    /// null) when the input is empty, when every host is filtered out, or when none answers. A live
    /// cache entry is returned as a copy unless forceRefresh is set. Otherwise every host is probed
    /// in parallel and the call blocks until all probes finish, so it takes roughly one timeout at
    /// most.
    /// </summary>
    public static (bool success, Dictionary<HostModel, long> fastest) GetFastestHost(
        List<HostModel> hosts,
        int timeOutMs = 2000,
        bool forceRefresh = false)
    {
        if (hosts == null || hosts.Count == 0)
            return (false, null);

        // Names rejected by IsHostSuckModel are never probed, and they are not part of the cache
        // key.
        var validHosts = hosts.Where(h => !IsHostSuckModel(h.Host)).ToList();
        if (validHosts.Count == 0)
            return (false, null);

        var signature = BuildHostSignature(validHosts);

        if (!forceRefresh)
        {
            lock (s_hostCacheLock)
            {
                if (s_hostCache.TryGetValue(signature, out var entry))
                {
                    if (entry.expiresUtc > DateTime.UtcNow)
                    {
                        OnLog?.Invoke(
                            $"Host cache hit ({entry.fastest.Count} reachable entries, TTL {(entry.expiresUtc - DateTime.UtcNow).TotalSeconds:F1}s left).");
                        // Returns a copy, so callers can change their dictionary without touching
                        // the cached one.
                        return (true, new Dictionary<HostModel, long>(entry.fastest));
                    }
                }
            }
        }

        OnLog?.Invoke($"Starting parallel host scan for {validHosts.Count} hosts.");
        var success = new ConcurrentDictionary<HostModel, long>();

        // Each probe runs on its own pool task. A connect that does not finish within timeOutMs,
        // or that throws, simply leaves that host out of the results.
        Task.WaitAll(validHosts.Select(host => Task.Run(() =>
        {
            try
            {
                var sw = Stopwatch.StartNew();
                using var client = new TcpClient();
                if (client.ConnectAsync(host.Host, host.Port).Wait(timeOutMs))
                {
                    if (client.Connected)
                    {
                        sw.Stop();
                        // The stopwatch covers only the connect, so this value is the ranking key
                        // used by TryConnectMetatraderWithHosts.
                        success.TryAdd(host, sw.ElapsedMilliseconds);
                    }
                }
            }
            catch
            {
                // Host unreachable or timed out
            }
        })).ToArray());

        // Failed scans are not cached, so the next call probes again.
        if (success.IsEmpty)
        {
            return (false, null);
        }

        var working = new Dictionary<HostModel, long>(success);

        lock (s_hostCacheLock)
        {
            // The cache stores its own copy with a fresh five-minute expiry, overwriting any older
            // entry for the same signature.
            s_hostCache[signature] = (new Dictionary<HostModel, long>(working),
                DateTime.UtcNow.Add(s_cacheTtl));
            OnLog?.Invoke($"Host cache stored {working.Count} entries (TTL {s_cacheTtl.TotalMinutes} minutes).");
        }

        return (true, working);
    }

    
    
    /// <summary>
    /// True for null or empty names and for names that, lower-cased, equal "demos" or start with
    /// "demo", "mt5demo" or "trial".
    /// </summary>
    private static bool IsHostSuckModel(string host)
    {
        if (string.IsNullOrEmpty(host))
            return true;

        var normalized = host.ToLower();
        return normalized == "demos" ||
               normalized.StartsWith("demo") ||
               normalized.StartsWith("mt5demo") ||
               normalized.StartsWith("trial");
    }

    /// <summary>
    /// Returns the host it connected to and an empty error, or null with a reason. First it tries
    /// hosts in ascending connect time from a 20 ms probe. If none connects, or the probe found
    /// nothing, it retries every parsed host in list order, including names the probe filtered out.
    /// An investor login is disconnected and reported as "Investor". Any exception becomes
    /// "Connection Error: ..." with a null host.
    /// </summary>
    public static (HostModel confirmedHost, string errorMessage) TryConnectMetatraderWithHosts(string[] hosts,
        long login, string pass)
    {
        (bool success, Dictionary<HostModel, long> results) fasterHosts;
        string error;
        HostModel hostConnected = null;
        var listHost = ParseHostPort(hosts);
        try
        {
            error = "";
            // With only 20 ms allowed, a host must answer almost at once to be ranked; slower ones
            // are reached only by the fallback loop.
            fasterHosts = GetFastestHost(listHost, 20, false);
            if (fasterHosts.success)
            {
                foreach (var result in fasterHosts.results.OrderBy(d => d.Value))
                {
                    BeginConnect(result.Key.Host, login, pass, out var errorConnection, result.Key.Port);
                    if (IsConnected)
                    {
                        if (IsInvestor())
                        {
                            DisconnectedbyUser = true;
                            DisconnectClient();
                            return (null, "Investor");
                        }

                        hostConnected = result.Key;
                        break;
                    }

                    // These messages (matched case-insensitively) mean the credentials themselves
                    // are rejected, so trying further hosts is pointless and the error is returned
                    // at once.
                    if (errorConnection.ToLower().Contains("Password has been changed".ToLower())
                        || errorConnection.ToLower().Contains("invalid account".ToLower())
                        || errorConnection.ToLower().Contains("Disconnected from account".ToLower())
                        || errorConnection.ToLower().Contains("Disconnection from Account".ToLower()))
                    {
                        error = errorConnection;
                        return (null, error);
                    }

                }
            }

            // hostConnected is still null either when the probe found nothing or when no ranked
            // host accepted the login.
            if (!fasterHosts.success || hostConnected == null)
            {
                foreach (var result in listHost)
                {
                    BeginConnect(result.Host, login, pass, out var errorConnection, result.Port);
                    if (IsConnected)
                    {
                        if (IsInvestor())
                        {
                            DisconnectedbyUser = true;
                            DisconnectClient();
                            return (null, "Investor");
                        }
                        hostConnected = result;
                        break;
                    }

                    if (errorConnection.ToLower().Contains("Password has been changed".ToLower())
                        || errorConnection.ToLower().Contains("invalid account".ToLower())
                        || errorConnection.ToLower().Contains("Disconnected from account".ToLower())
                        || errorConnection.ToLower().Contains("Disconnection from Account".ToLower()))
                    {
                        error = errorConnection;
                        // Breaking here returns the same result as the early return in the ranked
                        // loop: a null host plus this message.
                        break;
                    }
                }
            }
            return (hostConnected, error);
        }
        catch (Exception e)
        {
            return (null, "Connection Error: " + e.Message);
        }
    }

    /// <summary>
    /// Accepts "host" (port 443) or "host-port", e.g. "srv-443" gives ("srv", 443) and "srv" gives
    /// ("srv", 443). "srv-abc" is dropped because the port does not parse. A null array gives an
    /// empty list.
    /// </summary>
    public static List<HostModel> ParseHostPort(string[] hosts)
    {
        if (hosts == null)
            return new List<HostModel>();

        var list = new List<HostModel>();

        foreach (var host in hosts)
        {
            // Entries containing ':' or the digit '9', or starting with either of these two
            // prefixes, are skipped whole, so no port can contain a 9 either.
            if (host.Contains(":") || host.Contains("9") || host.StartsWith("149.34") ||
                host.StartsWith("195.218")) continue;
            
            if (host.Contains("-"))
            {
                var serverHost = host.Split('-')[0];
                if (Int32.TryParse(host.Split('-')[1], out var port2))
                    list.Add(new HostModel(serverHost, port2));
            }
            else
            {
                list.Add(new HostModel(host, 443));
            }
        }

        return list;
    }

    public static IMetatraderOrder GetHistoricOrder(long orderNumber)
    {
        return metaTraderClient.GetHistoricOrder(orderNumber);
    }

    public static double GetMaximumLot(string symbol)
    {
        return metaTraderClient.GetMaximumLot(symbol);
    }

    public static double GetMinLot(string symbol)
    {
        return metaTraderClient.GetMinLot(symbol);
    }

    public static int GetOrderCount()
    {
        return metaTraderClient.GetOpenOrdersCount();
    }

    public static int GetProfitCalculationMode(string symbol)
    {
        return metaTraderClient.GetProfitCalculationMode(symbol);
    }

    public static string GetProfitCalculationModeString(string symbol)
    {
        return metaTraderClient.GetProfitCalculationModeString(symbol);
    }

    public static IMetatraderOrder GetRunningOrder(long orderNumber)
    {
        return metaTraderClient.GetRunningOrder(orderNumber);
    }

    public static double GetSymbolValue(string symbol, ACTION_TYPE actionType, bool ignoreDisabledPair = false,
        bool wait = true)
    {
        return metaTraderClient.MarketInfo(symbol, actionType, ignoreDisabledPair, wait);
    }

    public static bool IsInvestor()
    {
        return metaTraderClient.IsInvestor();
    }

    public static double GetTickSize(string symbol)
    {
        return metaTraderClient.GetTickSize(symbol);
    }

    public static double GetTickValue(string symbol, bool isBuy)
    {
        return metaTraderClient.GetTickValue(symbol, isBuy);
    }

    public static string GetWalletSymbol()
    {
        return metaTraderClient.GetWalletSymbol();
    }

    /// <summary>
    /// Replaces the shared client. cTrader wins over the other flags; otherwise isLegacy chooses
    /// between the legacy and standard MT4/MT5 types. Existing subscriptions on a previous client
    /// are not moved, so BeginConnect is what hooks state and log events on the new one.
    /// </summary>
    public static void Initialize(bool isMt4, bool isLegacy = false, bool isCTrader = false)
    {
        if (isCTrader)
        {
            metaTraderClient1 = new CTraderClient(null);
            (metaTraderClient1 as CTraderClient)!.OnTokenChanged += OnMtTokenChanged;
            return;
        }
        
        if (isLegacy)
        {
            CreateLegacyMt(isMt4);
        }
        else
        {
            if (isMt4) metaTraderClient1 = new Metatrader4Client();
            else metaTraderClient1 = new Metatrader5Client();
        }
    }

    public static bool IsPairDisabled(string symbol)
    {
        return metaTraderClient.IsPairDisabled(symbol);
    }

    /// <summary>
    /// A false close result falls through to a cancel attempt, which covers orders that cannot be
    /// closed but can be cancelled. If close throws and the cancel returns false, the original
    /// exception is rethrown; if the cancel itself throws, that exception propagates instead.
    /// </summary>
    public static bool OrderClose(long orderNumber)
    {
        bool result;
        try
        {
            result = metaTraderClient.OrderClose(orderNumber);
            if (!result)
            {
                result = metaTraderClient.OrderCancel(orderNumber);
            }
        }
        catch
        {
            result = metaTraderClient.OrderCancel(orderNumber);
            if (!result)
            {
                throw;
            }
        }
        
        return result;
    }

    /// <summary>
    /// Returns the ticket of the order left open after a partial close, or 0 when the close fails
    /// or the remainder is not found. It polls up to 40 times with 8 ms sleeps, so it waits at
    /// least about 320 ms, plus call time, before giving up.
    /// </summary>
    public static long OrderClosePartial(long orderNumber, double lotClose)
    {
        if (!metaTraderClient.OrderClosePartially(orderNumber,
                lotClose))
        {
            return 0;
        }

        for (int i = 0; i < 40; i ++)
        {
            try
            {
                var order = metaTraderClient.GetHistoricOrder(orderNumber);
                if (order != null)
                {
                    string splitComment = order.Comment;
                    // The closed order's comment is expected to carry the remaining ticket, e.g.
                    // "from #12345" parses to 12345, which must then be found among running
                    // orders.
                    if (splitComment != null && splitComment.Contains("from #") && long.TryParse(splitComment.Replace("from #", string.Empty).Trim(), out long ticket))
                    {
                        IMetatraderOrder? runningOrder = metaTraderClient.GetRunningOrder(ticket);
                        if (runningOrder != null)
                        {
                            return runningOrder.Ticket;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Lookup errors are logged and the loop keeps polling instead of failing the
                // partial close.
                OnLog?.Invoke("Warning while getting running order: " + e.Message);
            }
            
            Thread.Sleep(8);
        }
        
        OnLog?.Invoke("Cant found running order to: " + orderNumber.ToString());

        return 0;
    }
    
    public static IMetatraderOrder[] GetAllOpenedOrders()
    {
        return metaTraderClient.GetAllOpenedOrders();
    }

    public static string AccountCompanyName()
    {
       return metaTraderClient.AccountCompanyName();
    }

    public static bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp,
        DateTime newExpiration)
    {
        return metaTraderClient.OrderModify(orderNumber, newPrice, newStopLoss, newTp, newExpiration);
    }

    public static long OrderSend(
        string itemSymbol,
        ACTION_TYPE tradeOperation,
        double itemLots,
        double itemSymbolValue,
        double itemStopLoss,
        double itemTp1,
        string comment,
        DateTime expiration,
        int slippage)
    {
        return metaTraderClient.OrderSend(
            itemSymbol,
            tradeOperation,
            itemLots,
            itemSymbolValue,
            itemStopLoss,
            itemTp1,
            comment,
            expiration,
            slippage
        );
    }

    /// <summary>
    /// Forwards client state changes to this class's subscribers before logging them.
    /// </summary>
    private static void OnConnectionStateChanged(MetatraderConnectionState state)
    {
        ConnectionStateChanged?.Invoke(state);
        OnLog?.Invoke("Connection state changed to: " + state);
    }

    public static event Action<Token> OnTokenChanged;
    public static event Action<string> OnLog;

    private static void OnMtTokenChanged(Token token)
    {
        if(OnTokenChanged == null) return;
        OnTokenChanged(token);
    }

    /// <summary>
    /// Copies the delegate first, so a handler removed on another thread between the check and the
    /// call cannot cause a null invoke.
    /// </summary>
    private static void OnClientLog(string msg)
    {
        var handler = OnLog;
        if (handler == null)
            return;

        handler(msg);
    }

    /// <summary>
    /// Returns the first symbol, in the order GetAllSymbols returns them, that is not disabled, or
    /// null if all are disabled or there are none.
    /// </summary>
    public static string GetFirstEnabledPair()
    {
        foreach (var symbol in GetAllSymbols())
        {
            if (!IsPairDisabled(symbol)) return symbol;
        }

        return null;
    }
    
    public static void ShowAllSymbols()
    {
        foreach (var symbol in GetAllSymbols())
        {
            ShowSymbol(symbol);
        }
    }

    /// <summary>
    /// Only the legacy MT4/MT5 clients can select symbols; any other client returns false.
    /// </summary>
    public static bool ShowSymbol(string symbol)
    {
        if (metaTraderClient is Client.Legacy.Metatrader4Client mt4){
            return mt4.SelectSymbol(symbol);
        }
        
        if (metaTraderClient is Client.Legacy.Metatrader5Client mt5){
            return mt5.SelectSymbol(symbol);
        }

        return default;
    }

    /// <summary>
    /// Show chart what switch the live chart to changing pair.
    /// Constrain with ShowAllSymbols
    /// </summary>
    /// <returns></returns>
    public static long ShowChart(string symbol, bool force = true)
    {
        // Non-legacy clients get -1, which callers can tell apart from a chart id.
        if (metaTraderClient is Client.Legacy.Metatrader4Client mt4){
            return mt4.ShowChart(symbol, force);
        }
        
        if (metaTraderClient is Client.Legacy.Metatrader5Client mt5){
            return mt5.ShowChart(symbol, force);
        }

        return -1;
    }

    /// <summary>
    /// This overload checks the current chart state via the legacy clients; other clients return
    /// false.
    /// </summary>
    public static bool IsPairDisabled(bool close = true)
    {
        if (metaTraderClient is Client.Legacy.Metatrader4Client mt4){
            return mt4.IsPairDisabled(close);
        }
        
        if (metaTraderClient is Client.Legacy.Metatrader5Client mt5){
            return mt5.IsPairDisabled(close);
        }

        return default;
    }

    /// <summary>
    /// Unlike GetTradeOperation, any action outside the six mapped ones throws rather than falling
    /// back to a default.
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
                throw new ArgumentOutOfRangeException(nameof(tradeOperation), tradeOperation, null);
        }
    }

    /// <summary>
    /// Scans each subfolder of AppData\MetaQuotes\Terminal. An MQL5 folder marks MT5 only when MQL4
    /// is absent, and a folder with neither counts as MT4. The install directory is read from the
    /// subfolder's origin.txt, and the entry is kept only if terminal.exe (MT4) or terminal64.exe
    /// (MT5) exists there. A missing root gives an empty list.
    /// </summary>
    public static List<MetatraderPaths> GetMetatraderInstalledList()
    {
        List<MetatraderPaths> results = new List<MetatraderPaths>();
        
        string appDataRoamals = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        
        appDataRoamals = Path.Combine(appDataRoamals, "MetaQuotes", "Terminal");
        
        if(Directory.Exists(appDataRoamals) == false)
            return results;

        string[] userFolders = Directory.GetDirectories(appDataRoamals);

        foreach (var userFolder in userFolders)
        {
            bool isMt4 = true;

            if (Directory.Exists(Path.Combine(userFolder, "MQL4")))
            {
                isMt4 = true;
            }
            else if (Directory.Exists(Path.Combine(userFolder, "MQL5")))
            {
                isMt4 = false;
            }
            
            string path = Path.Combine(userFolder, "origin.txt");
            if (File.Exists(path))
            {
                using (var s = new StreamReader(path))
                {
                    string originNane = s.ReadToEnd();
                    string executeFile = Path.Combine(originNane, isMt4 ? "terminal.exe" : "terminal64.exe");
                    
                    if (File.Exists(executeFile))
                    {
                        results.Add(new MetatraderPaths(originNane, executeFile, userFolder, isMt4));
                    }
                }
            }
        }
        
        return results;
    }
    
    public static bool IsAccountConnected
    {
        get
        {
            if (metaTraderClient is CTraderClient ctc)
            {
                return ctc.IsAccountConnected;
            }

            return false;
        }
    }

    /// <summary>
    /// Reads a named embedded resource as text, or an empty string when the assembly has no such
    /// resource.
    /// </summary>
    public static string GetString(Assembly assembly,string name)
    {
        Stream asxBin = assembly.GetManifestResourceStream(name);
        return asxBin != null ? new StreamReader(asxBin).ReadToEnd() : string.Empty;
    }

    /// <summary>
    /// Looks in the assembly of whichever method calls this overload; from SetBottyProfile that is
    /// this class's assembly.
    /// </summary>
    public static string GetString(string name)
    {
        return GetString(Assembly.GetCallingAssembly(), name);
    }
    
    /// <summary>
    /// Writes the chart and order profile files into a "botty" profile folder from embedded
    /// resources, then rewrites the terminal's default chart template. The profile part runs only
    /// if the profiles folder exists, and the template part only if the template file exists;
    /// either can run without the other.
    /// </summary>
    public static void SetBottyProfile(string mtAppLocalPath, bool mt4, bool specialCaseTrade360, bool isDeriv)
    {
        string mtAppDataChart = Path.Combine(mtAppLocalPath, mt4 ? "profiles": "MQL5\\Profiles");

        if (Directory.Exists(mtAppDataChart))
        {
            var pathBotty = Path.Combine(mtAppDataChart, BOTTY_PROFILE);
            if (Directory.Exists(pathBotty) == false)
            {
                Directory.CreateDirectory(pathBotty);
            }
            //recreate each time to update changes.
            using (StreamWriter chart = File.CreateText(Path.Combine(pathBotty, BOTTY_FILE_CHART)))
            {
                // Resource names are the fixed prefix plus a file constant. Deriv is checked last,
                // so it overrides Trade360 when both flags are set.
                string dataCharsValue = GetString("MetatraderBotty.bottyChart" + (mt4 ? BOTTY_FILE_CHART_MT4 : BOTTY_FILE_CHART_MT5));
                if (specialCaseTrade360)
                {
                    dataCharsValue = GetString("MetatraderBotty.bottyChart" + BOTTY_FILE_CHART_MT5_TRADE_360);
                }
                
                if (isDeriv)
                {
                    dataCharsValue = GetString("MetatraderBotty.bottyChart" + BOTTY_FILE_CHART_MT5_DERIV);
                }
                
                chart.Write(dataCharsValue);
            }

            using (StreamWriter chart = File.CreateText(Path.Combine(pathBotty, BOTTY_FILE_ORDER)))
            {
                string dataCharsValue = GetString("MetatraderBotty.bottyChart" + (mt4 ? BOTTY_FILE_ORDER_MT4 : BOTTY_FILE_ORDER_MT5));
                chart.Write(dataCharsValue);
            }
        }
        
        string mtAppData = Path.Combine(mtAppLocalPath, mt4 ? "default": "default_5");
        
        if (File.Exists(mtAppData))
        {
            var currentCharsData = File.ReadAllText(mtAppData);

            // Appends the expert block when no expert is listed. The second check then finds it,
            // so a template with no expert gets the block only once, while one naming a different
            // expert still gets it added.
            if (!currentCharsData.Contains("<expert name="))
            {
                currentCharsData += "<expert name=\"Experts\\MetaApi\\MetaAPI.ex5\"><inputs></inputs></expert>";
            }
            
            if (!currentCharsData.Contains("<expert name=\"Experts\\MetaApi\\MetaAPI.ex5\""))
            {
                currentCharsData =
                    currentCharsData + "<expert name=\"Experts\\MetaApi\\MetaAPI.ex5\"><inputs></inputs></expert>";
            }

            string newValue;
            bool isLine2 = false;
            bool isLine3 = false;
            if (mt4)
            {
                newValue = string.Empty;
            }
            else
            {
                // Only MT5 gets header values: transparency is forced to 1 when the key exists,
                // and live_update=1 becomes 0. That case also sets isLine2, which turns on the
                // max_bars and script rewriting below; for MT4 isLine2 stays false.
                newValue = string.Empty;

                if (currentCharsData.Replace("\r","").Contains("mtapitransparency"))
                {
                    newValue += "mtapitransparency=1\r\n";
                }

                if (currentCharsData.Replace("\r","").Contains("live_update=1\n"))
                {
                    newValue += "live_update=0\r\n";
                    isLine2 = true;
                }
            }            
                    
            // Carriage returns become a " cc-- " marker before splitting on '\n'. The loop then
            // starts at index 1, so the template's first line is never copied.
            string[] linesCurrentChart = currentCharsData.Replace("\r", " cc-- ").Split('\n');

            for (int i = 1; i < linesCurrentChart.Length; i++)
            {
                string value = linesCurrentChart[i];

                // Chart opening lines are rewritten with CRLF around them before the marker check,
                // so they are handled the same whether or not the line had a carriage return.
                if (value.Contains("<chart>"))
                {
                    newValue += "\r\n<chart>\r\n";
                    continue;
                }
                    
                if (isLine2 && value.Contains("max_bars="))
                {
                    newValue += "max_bars=100000\r\n";
                    continue;
                }

                // The script lines are inserted before the window_height line, which then falls
                // through and is still written; isLine3 starts dropping any old script lines that
                // follow.
                if (isLine2 && value.Contains("window_height="))
                {
                    newValue += "script_id=MetaAPI\r\n";
                    newValue += "natural=1\r\n";
                    newValue += "script=Experts\\MetaApi\\MetaAPI.ex5 -1 0 0 0 0 0\r\n";
                    newValue += "script_name=MetaAPI\r\n";
                    isLine3 = true;
                }
                    
                // Lines that held a carriage return are copied as they are, marker included, and
                // skip the script filtering in the else branch.
                if(value.Contains("cc--"))
                    newValue = newValue + value + "\n";
                else
                {
                    if (isLine3)
                    {
                        // The closing script tag ends the filtering window and is kept.
                        if (value.Contains("</script>"))
                        {
                            newValue += value + "\r\n";
                            isLine3 = false;
                            continue;
                        }
                        if(value.Contains("script=") || value.Contains("script_name=") || value.Contains("script_id=") || value.Contains("natural="))
                            continue;
                    }

                    // Opening script tags are always dropped outside marker lines.
                    if (value.Contains("<script>"))
                    {
                        continue;
                    }
                    
                    newValue = newValue + value + "\r\n";
                }
            }
                    
            File.WriteAllText(mtAppData, newValue);
        }
    }
    
    /// <summary>
    /// Kills every terminal or terminal64 process whose main module path contains terminalPath, one
    /// at a time, each through KillProcessSynchronous.
    /// </summary>
    public static void KillTerminal(string terminalPath, bool isMt4)
    {
        string nameExecutable = isMt4 ? "terminal" : "terminal64";
        
        var processList = Process.GetProcessesByName(nameExecutable);
        for (int i = 0; i < processList.Length; i++)
        {
            var process = processList[i];

            if (process.MainModule.FileName.Contains(terminalPath))
            {
                process.KillProcessSynchronous();
            }
        }
    }

    /// <summary>
    /// Asks the process to close its main window and kills it if that request fails, then waits for
    /// exit on a separate task. The caller blocks for up to 6000 ms; if the task has not finished
    /// by then, the process is killed directly.
    /// </summary>
    public static void KillProcessSynchronous(this Process process)
    {
        Task task = null;

        Action run = () =>
        {
            if (!process.CloseMainWindow())
            {
                process.Kill();
            }

            process.WaitForExit();
        };

        task = new Task(run);
        task.Start();

        if (Task.WhenAny(task, Task.Delay(6000)).Result != task)
        {
            process.Kill();
        }
    }

    /// <summary>
    /// Add's mt expert needed to try fetch live data, this is needed when use default data.
    /// </summary>
    public static bool TryAddMtApiExpert(string mtAppLocalPath, bool MT4)
    {
        try
        {
            mtAppLocalPath = Path.Combine(mtAppLocalPath, (MT4 ? "MQL4\\Experts\\MetaApi" : "MQL5\\Experts\\MetaApi"));
            string[] appData = Directory.GetDirectories(Environment.GetFolderPath(
                MT4 ? Environment.SpecialFolder.UserProfile : Environment.SpecialFolder.ApplicationData));

            string source = (MT4 ? ".ex4" : ".ex5");
            string mqlMql45 = (MT4 ? "\\MQL4\\Experts\\MetaApi\\MetaAPI.ex4" : "\\MQL5\\Experts\\MetaApi\\MetaAPI.ex5");
            string selectedDir = appData.FirstOrDefault(s => s.Contains(source));

            if (Directory.Exists(mtAppLocalPath))
            {
                string sourceExpert = Path.Combine(selectedDir, MT4 ? "MT4_MetaApi.ex4" : "MT5_MetaApi.ex5");
                if (File.Exists(sourceExpert) == false)
                    return false;

                if (File.Exists(Path.Combine(mtAppLocalPath, Path.GetFileName(mqlMql45))) == false)
                {
                    File.Copy(sourceExpert, Path.Combine(mtAppLocalPath, Path.GetFileName(mqlMql45)), true);
                }

                return true;
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Any action outside the six mapped cases falls back to OP_BUY.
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
        }

        return TradeOperation.OP_BUY;
    }

    /// <summary>
    /// Sell-side actions price at the bid and buy-side actions at the ask; anything else defaults
    /// to the bid.
    /// </summary>
    public static MarketInfoModeType GetMarketInfoModeType(ACTION_TYPE actionType)
    {
        switch (actionType)
        {
            case ACTION_TYPE.SELL:
            case ACTION_TYPE.SELL_LIMIT:
            case ACTION_TYPE.SELL_STOP:
                return MarketInfoModeType.MODE_BID;
            case ACTION_TYPE.BUY:
            case ACTION_TYPE.BUY_LIMIT:
            case ACTION_TYPE.BUY_STOP:
                return MarketInfoModeType.MODE_ASK;
        }

        return MarketInfoModeType.MODE_BID;
    }

    /// <summary>
    /// Always creates the types from Client.Legacy, which ShowSymbol, ShowChart and
    /// IsPairDisabled(bool) require.
    /// </summary>
    private static void CreateLegacyMt(bool isMt4)
    {
        if (isMt4)
        {
            MetaTraderManager.metaTraderClient1 = new Client.Legacy.Metatrader4Client();
        }
        else
        {
            MetaTraderManager.metaTraderClient1 = new Client.Legacy.Metatrader5Client();
        }
    }
}
