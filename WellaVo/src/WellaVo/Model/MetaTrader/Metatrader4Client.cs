/*
 * Wraps an MtApi client connected to a MetaTrader 4 terminal and exposes account data, indicator
 * and bar reads, chart objects, charts, symbols and order operations behind IMetaTraderClient.
 * Many terminal reads go through the same retry loop: up to five attempts while the value is still
 * zero, with a blocking 22 ms pause after each attempt. Most members guard the shared client with
 * ?. and fall back to 0, empty strings, -1 or DateTime.MinValue when it is null. Others
 * dereference it directly, so they require a non-null client. Order sending, closing and quoting
 * go through MarketInfo and the settings-backed Slippage.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using WellaVo.Managers;
using WellaVo.Saving.CustomSettings;
using MtApi;
using RestClientIxtario;
using WellaVo.Localization;
using WellaVo.Settings;
using WellaVo.Model.MetaTrader.Event;

namespace WellaVo.Model.MetaTrader
{
    /// <summary>
    /// Uses no locking, and its retry helpers block the calling thread with Task.Delay(...).Wait().
    /// </summary>
    public class Metatrader4Client : IMetaTraderClient
    {
        /// <summary>
        /// Null is tolerated by most members and can be checked through ClientIsNull.
        /// </summary>
        private readonly MtApiClient _client;

        /// <summary>
        /// Read from SettingsManager on every access, so a changed setting applies to the next
        /// close or send call.
        /// </summary>
        private static int Slippage => SettingsManager.Options.Slippage;

        public Metatrader4Client(MtApiClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Checks DLLs, then expert enablement, then trading permission; the first check that fails
        /// returns false without querying the rest.
        /// </summary>
        public bool SettingsAreOK()
        {
            if (!_client.IsDllsAllowed()) return false;
            if (!_client.IsExpertEnabled()) return false;

            return _client.IsTradeAllowed();
        }

        public bool UserIsConnectedToBroker()
        {
            return _client.IsConnected();
        }

        public event Action<MetatraderConnectionState> ConnectionStateChanged;

        public double AccountBalance()
        {
            return _client?.AccountBalance() ?? 0;
        }

        public double AccountEquity()
        {
            return _client?.AccountEquity() ?? 0;
        }

        /// <summary>
        /// Counter runs from 1 to 5, giving at most five attempts, each followed by a 22 ms pause
        /// even when it succeeds. The loop continues only while both values are zero, so a single
        /// non-zero line ends it. A market where both readings are truly zero costs all five
        /// attempts, about 110 ms of sleep, and returns (0, 0).
        /// </summary>
        public (double mainLine, double signalLine) GetMACD(string symbol, int timeFrame, int fastEmaPeriod,
            int slowEmaPeriod,
            int signalPeriod, int appliedPrice, int shift)
        {
            var counter = 1;
            var result = (0d, 0d);
            while (result.Item1 == 0 && result.Item2 == 0
                   && counter <= 5)
            {
                counter++;
                // Item1 is filled from buffer mode 1 and Item2 from mode 0, matching the
                // mainLine/signalLine names in that order.
                result.Item1 = _client?.iMACD(symbol, timeFrame, fastEmaPeriod, slowEmaPeriod,
                                   signalPeriod, appliedPrice, 1,
                                   shift) ??
                               0;

                result.Item2 = _client?.iMACD(symbol, timeFrame, fastEmaPeriod, slowEmaPeriod,
                                   signalPeriod, appliedPrice, 0,
                                   shift) ??
                               0;


                Task.Delay(22).Wait();
            }

            return result;
        }

        /// <summary>
        /// Open and close are retried as a pair until either is non-zero. The result is Red only
        /// when open &gt; close; equal prices, or zeros after five failed attempts, give Green.
        /// Example: open 1.1050, close 1.1040 gives Red.
        /// </summary>
        public Color GetBarColor(string symbol, ChartPeriod chartPeriod, int shift)
        {
            var counter = 1;
            var barValue = (0d, 0d);
            while (barValue.Item1 == 0 && barValue.Item2 == 0
                                       && counter <= 5)
            {
                counter++;

                barValue.Item1 = _client.iOpen(symbol, chartPeriod, shift);
                barValue.Item2 = _client.iClose(symbol, chartPeriod, shift);

                Task.Delay(22).Wait();
            }

            return barValue.Item1 > barValue.Item2 ? Color.Red : Color.Green;
        }

        public double GetDigitCount(string symbol)
        {
            return _client?.MarketInfo(symbol, MarketInfoModeType.MODE_DIGITS) ?? 0;
        }

        public double GetPointValue(string symbol)
        {
            return _client?.MarketInfo(symbol, MarketInfoModeType.MODE_POINT) ?? 0;
        }

        /// <summary>
        /// Stops at the first non-zero RSI or after five attempts. A genuine reading of 0 cannot be
        /// told apart from a failed read and returns 0.
        /// </summary>
        public double GetRsi(string symbol, int timeFrame, int period, int appliedPrice, int shift)
        {
            var counter = 1;
            var result = 0d;
            while (result == 0 && counter <= 5)
            {
                counter++;
                result = _client?.iRSI(symbol, timeFrame, period, appliedPrice, shift) ?? 0;
                Task.Delay(22).Wait();
            }

            return result;
        }

        /// <summary>
        /// Stops once any of the three band values is non-zero. A null client yields 0 for all
        /// three, so the loop then runs all five attempts.
        /// </summary>
        public (double mainLine, double lowLine, double highLine) GetBollingerBands(
            string symbol,
            int timeFrame,
            int period,
            int deviation,
            int bandShift,
            int appliedPrice,
            int shift)
        {
            var counter = 1;
            var values = (0d, 0d, 0d);
            while (values.Item1 == 0 && values.Item2 == 0 && values.Item3 == 0 && counter <= 5)
            {
                counter++;

                // The buffer modes 6, 0 and 1 fill the main, low and high items in that order.
                values.Item1 = _client?.iBands(symbol, timeFrame, period, deviation, bandShift, appliedPrice, 6, shift) ??
                               0;
                values.Item2 = _client?.iBands(symbol, timeFrame, period, deviation, bandShift, appliedPrice, 0,
                                   shift) ??
                               0;
                values.Item3 = _client?.iBands(symbol, timeFrame, period, deviation, bandShift, appliedPrice, 1,
                                   shift) ??
                               0;
                Task.Delay(22).Wait();
            }

            return values;
        }

        /// <summary>
        /// Same zero-retry loop as GetRsi, returning the iMA value or 0.
        /// </summary>
        public double GetEMA(string symbol, int timeFrame, int maPeriod, int maShift, int maMethod, int appliedPrice,
            int shift)
        {
            var counter = 1;
            var result = 0d;
            while (result == 0 && counter <= 5)
            {
                counter++;
                result = _client?.iMA(symbol, timeFrame, maPeriod, maShift, maMethod, appliedPrice, shift) ?? 0;
                Task.Delay(22).Wait();
            }

            return result;
        }

        /// <summary>
        /// Retries while the index is 0, so a highest bar genuinely at index 0 is queried five
        /// times and still returns 0. A null client gives -1 and ends the loop after one attempt.
        /// </summary>
        public (int index, double value) GetHighest(string symbol, ChartPeriod chartPeriod, SeriesIdentifier type,
            int count,
            int start)
        {
            var index = 0;
            var value = 0d;
            var counter = 1;
            while (index == 0 && counter <= 5)
            {
                counter++;
                index = _client?.iHighest(symbol, chartPeriod, type, count, start) ?? -1;
                Task.Delay(22).Wait();
            }

            if (index != -1)
                try
                {
                    // Reads the full high series and indexes it. An out-of-range index or any
                    // other exception is logged, and value stays 0 while the index is still
                    // returned.
                    value = _client?.iHighArray(symbol, chartPeriod)[index] ?? 0;
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }

            return (index, value);
        }

        public DateTime GetCandleBarTime(string symbol, ChartPeriod timeFrame, int shift)
        {
            return _client?.iTime(symbol, timeFrame, shift) ?? DateTime.MinValue;
        }

        /// <summary>
        /// With exact matching, only a shift above 0 counts as finished. The current bar (0) and an
        /// unmatched time (-1) both return false.
        /// </summary>
        public bool IsCandleBarFinished(string symbol, ChartPeriod timeFrame, DateTime datetime)
        {
            var shift = _client?.iBarShift(symbol, timeFrame, datetime, true) ?? -1;
            return shift > 0;
        }

        /// <summary>
        /// Returns the terminal's bar count after at most five attempts. It dereferences _client
        /// directly, so it needs a connected client.
        /// </summary>
        public int GetMaxBar(string symbol, ChartPeriod timeFrame)
        {
            var bars = 0;
            var counter = 1;
            while (bars == 0 && counter <= 5)
            {
                counter++;
                bars = _client.iBars(symbol, timeFrame);

                Task.Delay(22).Wait();
            }

            return bars;
        }

        public double GetHigh(string symbol, ChartPeriod chartPeriod, int start)
        {
            var counter = 1;
            var result = 0d;
            while (result == 0 && counter <= 5)
            {
                counter++;
                result = _client?.iHigh(symbol, chartPeriod, start) ?? 0;
                Task.Delay(22).Wait();
            }

            return result;
        }

        public double GetLow(string symbol, ChartPeriod chartPeriod, int start)
        {
            var counter = 1;
            var result = 0d;
            while (result == 0 && counter <= 5)
            {
                counter++;
                result = _client?.iLow(symbol, chartPeriod, start) ?? 0;
                Task.Delay(22).Wait();
            }

            return result;
        }

        public DateTime GetDateTimeFromIndex(string symbol, ChartPeriod chartPeriod, int index)
        {
            return _client?.iTime(symbol, chartPeriod, index) ?? DateTime.MinValue;
        }

        /// <summary>
        /// Returns the exact-match shift of startDatetime, or -1 when the client is null; the last
        /// argument is not read.
        /// </summary>
        public int GetBarBetweenTime(string symbol, ChartPeriod chartPeriod, DateTime startDatetime, DateTime d)
        {
            return _client?.iBarShift(symbol, chartPeriod, startDatetime, true) ?? -1;
        }

        /// <summary>
        /// Creates the object in subwindow 0 only when ObjectFind reports it absent (negative). An
        /// existing object with the same name is left unchanged. A failed create logs the
        /// terminal's last error text.
        /// </summary>
        public void CreateMQLObject(long chartID, string objectName, DateTime time, double price,
            EnumObject objType = EnumObject.OBJ_TEXT,
            DateTime? time2 = null,
            double? price2 = null)
        {
            var findResult = _client.ObjectFind(chartID, objectName);
            if (findResult < 0)
            {
                var result = _client?.ObjectCreate(chartID, objectName, objType, 0, time, price, time2, price2) ==
                             true;
                if (!result)
                    Logger.Log(GetLastError());
            }
        }

        public void RemoveAllObjects(long chartID)
        {
            _client?.ObjectsDeleteAll(chartID);
        }

        public void RemoveObject(long chartID, string objectName)
        {
            _client?.ObjectDelete(chartID, objectName);
        }

        /// <summary>
        /// Sets the text, then the colour. The second step runs even if the first failed, and each
        /// failure is logged separately. Color.Red maps to one fixed integer and every other colour
        /// to another.
        /// </summary>
        public void SetPointTextIndicator(long chartID, string objectName, Color color, string text = "̅̅")
        {
            var result = _client?.ObjectSetString(chartID, objectName, EnumObjectPropertyString.OBJPROP_TEXT,
                             text) ==
                         true;

            if (!result)
                Logger.Log(GetLastError());


            result = _client?.ObjectSetInteger(chartID, objectName, EnumObjectPropertyInteger.OBJPROP_COLOR,
                         color == Color.Red
                             ? 77
                             : 76) == true;

            if (!result)
                Logger.Log(GetLastError());
        }

        /// <summary>
        /// Only the colour property is written here, from the raw integer passed in.
        /// </summary>
        public void SetHLineObject(long chartID, string objectName, int colorHex, int lineWidth)
        {
            var result = _client?.ObjectSetInteger(chartID, objectName, EnumObjectPropertyInteger.OBJPROP_COLOR,
                             colorHex) ==
                         true;

            if (!result)
                Logger.Log(GetLastError());
        }

        /// <summary>
        /// Mirror of GetHighest using iLowest and the low series, with the same index-0 retry and
        /// the same -1 and exception handling.
        /// </summary>
        public (int index, double value) GetLowest(string symbol, ChartPeriod chartPeriod, SeriesIdentifier type,
            int count,
            int start)
        {
            var index = 0;
            var value = 0d;
            var counter = 1;
            while (index == 0 && counter <= 5)
            {
                counter++;
                index = _client?.iLowest(symbol, chartPeriod, type, count, start) ?? -1;
                Task.Delay(22).Wait();
            }

            if (index != -1)
                try
                {
                    value = _client?.iLowArray(symbol, chartPeriod)[index] ?? 0;
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }

            return (index, value);
        }

        public string AccountServer()
        {
            return _client?.AccountServer() ?? string.Empty;
        }

        public string AccountCompany()
        {
            return _client?.AccountCompany() ?? string.Empty;
        }

        public void BeginConnect(int port)
        {
            _client?.BeginConnect(port);
        }

        public void DisconnectClient()
        {
            _client.BeginDisconnect();
        }

        private string GetErrorDescription(int errorCode)
        {
            return _client?.ErrorDescription(errorCode) ?? string.Empty;
        }

        /// <summary>
        /// Turns the terminal's last error code into its text via ErrorDescription; a null client
        /// gives code 0 and then an empty string.
        /// </summary>
        public string GetLastError()
        {
            var result = _client?.GetLastError() ?? 0;
            return GetErrorDescription(result);
        }


        /// <summary>
        /// Tries a direct select first. On failure it logs, and returns null only when the last
        /// error is 129; otherwise it still asks MtApi for the order.
        /// </summary>
        public IMetatraderOrder GetOrder(long orderNumber, OrderSelectMode selectMode, OrderSelectSource selectSource)
        {
            IMetatraderOrder order;
            try
            {
                if (_client.OrderSelect((int)orderNumber, selectMode, selectSource) == false)
                {
                    Logger.Log(TextLanguage.OrderNotSelected);

                    if (_client.GetLastError() == 129)
                    {
                        Logger.Log(TextLanguage.OrderNotSelectedError);
                        return null;
                    }
                }


                // The ticket is narrowed to int for the MtApi calls.
                order = new MetatraderOrder(_client?.GetOrder((int)orderNumber, selectMode, selectSource));
            }
            catch (Exception e)
            {
                // An MtExecutionException with code -1 returns a MetatraderOrder built with the
                // flag constructor instead of null.
                if (e is MtExecutionException ex && (int)ex.ErrorCode == -1)
                {
                    Logger.Log(TextLanguage.OrderNotFound);
                    return new MetatraderOrder(true);
                }

                try
                {
                    Logger.Log(TextLanguage.ErrorWhileGettingByIndex);
                    Logger.Log(e);
                    // Fallback path: loads every order from the given source and matches on
                    // Ticket. No match passes null into MetatraderOrder.
                    var orders = _client?.GetOrders(selectSource);

                    if (orders is null)
                        orders = new System.Collections.Generic.List<MtOrder>();

                    order = new MetatraderOrder(orders.FirstOrDefault(a => a.Ticket == orderNumber));
                }
                catch (MtExecutionException ex)
                {
                    // Inside the fallback, code -1 again yields the flagged order. Any other
                    // MtExecutionException is logged and rethrown to the caller, and other
                    // exception types propagate unlogged.
                    if ((int)ex.ErrorCode == -1)
                    {
                        Logger.Log(TextLanguage.OrderNotFound);
                        return new MetatraderOrder(true);
                    }

                    Logger.Log(TextLanguage.ErrorWhileGettingByTicket);
                    throw;
                }
            }

            return order;
        }

        public int GetOrdersCount(OrderSelectSource orderSelectSource)
        {
            return _client?.GetOrders(orderSelectSource).Count ?? 0;
        }

        /// <summary>
        /// Looks at chart 0's symbol. A trade mode of 0 counts as disabled, and with close true
        /// that chart is closed before returning.
        /// </summary>
        public bool IsPairDisabled(bool close = true)
        {
            var symbol = _client?.ChartSymbol(0);
            var isDisabled = _client?.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_TRADE_MODE) == 0;

            if (isDisabled && close)
                _client.ChartClose(0);

            return isDisabled;
        }

        /// <summary>
        /// With force, a new M5 chart is always opened. Otherwise charts are walked from ChartFirst
        /// through ChartNext until -1, and the first case-insensitive symbol match is reused. Only
        /// when none matches is a new M5 chart opened. A null client returns -1.
        /// </summary>
        public long ShowChart(string symbol, bool force = true)
        {
            if (_client != null)
            {
                if (force)
                    return _client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_M5);

                var chart = _client.ChartFirst();

                while (chart != -1)
                {
                    if (_client.ChartSymbol(chart).ToLower().Equals(symbol.ToLower()))
                        return chart;

                    chart = _client.ChartNext(chart);
                }

                return _client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_M5);
            }

            return -1;
        }

        public bool ClientIsNull()
        {
            return _client is null;
        }

        public bool IsPairDisabled(string symbol)
        {
            return _client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_TRADE_MODE) == 0;
        }

        /// <summary>
        /// A symbol with trade mode 0 returns 0 unless ignoreDisabledPair is set. A symbol not yet
        /// selected (SYMBOL_SELECT 0) is selected first, then the call blocks 555 ms before
        /// querying.
        /// </summary>
        public double MarketInfo(string symbol, MarketInfoModeType marketInfoModeType, bool ignoreDisabledPair = false)
        {
            var isDisabled = _client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_TRADE_MODE) == 0;
            if (isDisabled)
            {
                if (!ignoreDisabledPair)
                    return 0;
            }

            var ready = _client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT);

            if (ready == 0)
            {
                SelectSymbol(symbol);
                Task.Delay(555).Wait();
            }


            // The chained ?? yields 0 when the client is null.
            return _client?.MarketInfo(symbol, marketInfoModeType) ?? default(double?) ?? 0;
        }

        public bool OrderClose(long orderNumber)
        {
            return _client?.OrderClose((int)orderNumber, Slippage) ?? false;
        }

        /// <summary>
        /// Closes only the given lots of the ticket; the item argument is not read.
        /// </summary>
        public bool OrderClosePartially(long orderNumber, ForexItem item, double lots)
        {
            return _client?.OrderClose((int)orderNumber, lots, Slippage) == true;
        }

        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp,
            DateTime newExpiration)
        {
            return _client?.OrderModify((int)orderNumber, newPrice, newStopLoss, newTp, newExpiration) == true;
        }

        /// <summary>
        /// Returns the new ticket, or 0 when the client is null. An empty or null comment is
        /// replaced by the localized default text.
        /// </summary>
        public long OrderSend(string itemSymbol, ActionType tradeOperation, double itemLots, double itemSymbolValue,
            double itemStopLoss,
            double itemTp1, string comment, DateTime expiration)
        {
            var setDefaultComment = string.IsNullOrEmpty(comment);

            if (setDefaultComment)
                comment = TextLanguage.ItemSentMessage;

            var isOrderAction = MoneyManager.IsOderAction(tradeOperation);
            var marketInfoModeType = MetaTraderManager.GetMarketInfoModeType(tradeOperation);

            // Market actions ignore itemSymbolValue and send at the price read through MarketInfo,
            // using the mode chosen for this action.
            if (!isOrderAction)
                return _client?.OrderSend(itemSymbol,
                           MetaTraderManager.GetTradeOperation(tradeOperation), itemLots,
                           MarketInfo(itemSymbol, marketInfoModeType),
                           Slippage,
                           itemStopLoss,
                           itemTp1, comment) ?? 0;
            // Converts the local expiration into terminal server time by adding the remaining UTC
            // interval to the server clock. Example: server time 12:00 with expiration 30 minutes
            // ahead gives 12:30 server time.
            var now = _client.TimeCurrent();
            var timeLeft = expiration.ToUniversalTime() - DateTime.UtcNow;
            now += timeLeft;
            try
            {
                // Pending orders go out at the caller's price with magic number 0 and the computed
                // expiration.
                return _client?.OrderSend(itemSymbol,
                           MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, itemSymbolValue, Slippage,
                           itemStopLoss,
                           itemTp1, comment, 0, now) ?? 0;
            }
            catch (MtExecutionException e)
            {
                // On error 147 the message is passed to TelegramClientManager and the order is
                // resent without magic number or expiration. Any other MtExecutionException is
                // rethrown.
                if ((int)e.ErrorCode == 147)
                {
                    TelegramClientManager.SendCustomMessage(e.Message);
                    return _client?.OrderSend(itemSymbol,
                               MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, itemSymbolValue,
                               Slippage,
                               itemStopLoss,
                               itemTp1, comment) ?? 0;
                }

                throw;
            }
        }

        public string SymbolName(int pos, bool selected)
        {
            return _client?.SymbolName(pos, selected);
        }

        public int SymbolsTotal(bool selected)
        {
            return _client?.SymbolsTotal(selected) ?? 0;
        }


        /// <summary>
        /// Logs the raw status and message, then maps MtApi states one-to-one onto
        /// MetatraderConnectionState. Any unlisted status is reported as Disconnected. The event is
        /// raised only when it has subscribers.
        /// </summary>
        private void OnConnectionStateChanged(object sender, MtConnectionEventArgs e)
        {
            Logger.Log(e.Status.ToString());
            Logger.Log(e.ConnectionMessage);

            MetatraderConnectionState state;
            switch (e.Status)
            {
                case MtConnectionState.Disconnected:
                    state = MetatraderConnectionState.Disconnected;
                    break;
                case MtConnectionState.Connecting:
                    state = MetatraderConnectionState.Connecting;
                    break;
                case MtConnectionState.Connected:
                    state = MetatraderConnectionState.Connected;
                    break;
                case MtConnectionState.Failed:
                    state = MetatraderConnectionState.Failed;
                    break;
                default:
                    state = MetatraderConnectionState.Disconnected;
                    break;
            }

            ConnectionStateChanged?.Invoke(state);
        }

        /// <summary>
        /// Multiplies the spread in points by the point size. Example: 15 points × 0.00001 =
        /// 0.00015 in price units.
        /// </summary>
        public double GetBrokerSpread(string symbol)
        {
            var spreadPips =
                _client.MarketInfo(symbol, MarketInfoModeType.MODE_SPREAD);
            var pointValue =
                _client.MarketInfo(symbol, MarketInfoModeType.MODE_POINT);

            return spreadPips * pointValue;
        }

        public string GetWalletSymbol()
        {
            return _client.AccountCurrency();
        }

        public string GetAccountNumber()
        {
            return _client?.AccountNumber().ToString() ?? string.Empty;
        }

        /// <summary>
        /// Any exception from the terminal becomes a contract size of 0.
        /// </summary>
        public double GetContractSize(string symbol)
        {
            try
            {
                return _client?.SymbolInfoDouble(symbol, EnumSymbolInfoDouble.SYMBOL_TRADE_CONTRACT_SIZE) ?? 0;
            }
            catch
            {
                return 0;
            }
        }

        public bool OrderCancel(long orderNumber)
        {
            return _client?.OrderDelete((int)orderNumber) ?? false;
        }

        /// <summary>
        /// Adds the symbol to the terminal's selected symbols (show = true). MarketInfo calls this
        /// when a symbol is not yet selected.
        /// </summary>
        public bool SelectSymbol(string symbol)
        {
            return _client?.SymbolSelect(symbol, true) ?? false;
        }
    }
}
