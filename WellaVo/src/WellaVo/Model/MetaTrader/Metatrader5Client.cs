/*
 * Adapts an MtApi5Client connection to the IMetaTraderClient interface, so callers can read
 * MetaTrader 5 account, symbol, bar and indicator data and can send, modify, close and look up
 * trades. Every call goes straight through to the single client passed to the constructor; the
 * class keeps no other state of its own, and many members return a neutral value such as 0, -1,
 * null or DateTime.MinValue when that client is null. Indicator methods create a handle, read
 * values through GetBufferValue and then release the handle. The client's connection events are
 * translated into MetatraderConnectionState values and raised again on the public
 * ConnectionStateChanged event.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model.MetaTrader.Event;
using WellaVo.Settings;
using WellaVo.WPF;
using MtApi;
using MtApi5;
using RestClientBotty;

// ReSharper disable once CheckNamespace
namespace WellaVo.Model.MetaTrader
{
    public class Metatrader5Client : IMetaTraderClient
    {
        /// <summary>
        /// The only link to the terminal; it is set once in the constructor and used by every
        /// member.
        /// </summary>
        private readonly MtApi5Client mtApi5Client;

        /// <summary>
        /// Read from the settings on every access, so a changed setting applies to the next trade
        /// request; the value is cast to ulong because MT5 takes the deviation as an unsigned
        /// number.
        /// </summary>
        private static ulong Slippage => (ulong) SettingsManager.Options.Slippage;


        #region Server Calls

        public Metatrader5Client(MtApi5Client client)
        {
            mtApi5Client = client;
            // Removing the handler before adding it means this instance's handler is attached at
            // most once to the client's event.
            mtApi5Client.ConnectionStateChanged -= ConnectionStateChanged_;
            mtApi5Client.ConnectionStateChanged += ConnectionStateChanged_;
        }

        public bool SettingsAreOK()
        {
            // Both terminal checks need a live connection, so a disconnected client reports false
            // without querying the terminal.
            if (mtApi5Client.ConnectionState != Mt5ConnectionState.Connected) return false;

            bool tradingAllowed =
                mtApi5Client.TerminalInfoInteger(ENUM_TERMINAL_INFO_INTEGER.TERMINAL_TRADE_ALLOWED) == 1;
            bool dllImportEnabled =
                mtApi5Client.TerminalInfoInteger(ENUM_TERMINAL_INFO_INTEGER.TERMINAL_DLLS_ALLOWED) == 1;

            // Both terminal flags must equal 1: trading must be allowed and DLL imports must be
            // enabled.
            return tradingAllowed && dllImportEnabled;
        }

        public bool UserIsConnectedToBroker()
        {
            if (mtApi5Client.ConnectionState != Mt5ConnectionState.Connected) return false;

            // A connected client is only the link to the terminal; this separately asks whether
            // the terminal itself is connected to its trade server.
            return mtApi5Client.TerminalInfoInteger(ENUM_TERMINAL_INFO_INTEGER.TERMINAL_CONNECTED) == 1;
        }


        public Color GetBarColor(string symbol, ChartPeriod chartPeriod, int shift)
        {
            // Copies one value each for the bar at `shift`, where 0 is the newest bar.
            mtApi5Client.CopyOpen(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), shift, 1, out var open);
            mtApi5Client.CopyClose(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), shift, 1, out var copyClose);

            // Only a close below the open gives red; an equal open and close counts as green.
            // Example: open 1.1050 and close 1.1040 give red.
            if (open[0] > copyClose[0])
            {
                //Red bar
                return Color.Red;
            }

            return Color.Green;
        }

        public bool ClientIsNull()
        {
            return mtApi5Client is null;
        }

        public DateTime GetCandleBarTime(string symbol, ChartPeriod timeFrame, int shift)
        {
            if (mtApi5Client is null) return DateTime.MinValue;
            mtApi5Client.CopyTime(symbol, MetaTraderManager.GetMt5TimeFrame(timeFrame), shift, 1, out var dateTimes);
            // When nothing is copied the sequence is empty and FirstOrDefault gives
            // DateTime.MinValue.
            return dateTimes.FirstOrDefault();
        }

        public bool IsCandleBarFinished(string symbol, ChartPeriod timeFrame, DateTime datetime)
        {
            if (mtApi5Client is null) return false;
            // Reads the open time of the current bar at shift 0.
            mtApi5Client.CopyTime(symbol, MetaTraderManager.GetMt5TimeFrame(timeFrame), 0, 1, out var dateTimes);
            // Once a new bar has opened, the current bar's time differs from the stored time, so
            // the stored bar counts as finished. If no time is copied, the MinValue result also
            // differs from any real time.
            return dateTimes.FirstOrDefault() != datetime;
        }

        public int GetMaxBar(string symbol, ChartPeriod timeFrame)
        {
            if (mtApi5Client is null) return 0;
            // Returns the number of bars the terminal has for this symbol and period.
            var bars = mtApi5Client.Bars(symbol, MetaTraderManager.GetMt5TimeFrame(timeFrame));
            return bars;
        }

        public void RemoveAllObjects(long chartID)
        {
            if (mtApi5Client is null) return;

            // The two -1 arguments select every subwindow and every object type, so all objects on
            // the chart are deleted.
            mtApi5Client.ObjectsDeleteAll(chartID, -1, -1);
        }


        public void RemoveObject(long chartID, string objectName)
        {
            mtApi5Client.ObjectDelete(chartID, objectName);
        }

        public void CreateMQLObject(long chartID, string objectName, DateTime time, double price,
            EnumObject objType = EnumObject.OBJ_TEXT, DateTime? time2 = null, double? price2 = null)
        {
        }

        public void SetPointTextIndicator(long chartID, string objectName, Color color, string text = "̅̅")
        {
        }

        public void SetHLineObject(long chartID, string objectName, int colorHex, int lineWidth)
        {
        }


        #endregion Object Drawing

        #region Account Information

        public double AccountBalance()
        {
            if (mtApi5Client is null) return 0;
            return mtApi5Client.AccountInfoDouble(ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_BALANCE);
        }

        public double AccountEquity()
        {
            if (mtApi5Client is null) return 0;
            return mtApi5Client.AccountInfoDouble(ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_EQUITY);
        }

        public (double Value, double Signal) GetMACD(string symbol, int timeFrame, int fastEmaPeriod, int slowEmaPeriod,
            int signalPeriod, int appliedPrice, int shift)
        {
            (double Value, double Signal) tuple;
            try
            {
                // A new indicator handle is created on each call, and -1 means the terminal could
                // not create it.
                int key = mtApi5Client.iMACD(symbol, (ENUM_TIMEFRAMES) timeFrame, fastEmaPeriod, slowEmaPeriod,
                    signalPeriod, (ENUM_APPLIED_PRICE) appliedPrice);
                if (key == -1)
                {
                    return (0.0, 0.0);
                }
                else
                {
                    // Value is the main line (buffer 0) and Signal the signal line (buffer 1),
                    // both read at `shift`.
                    tuple = (GetBufferValue(key, 0, shift), GetBufferValue(key, 1, shift));
                    // Releases the handle once both lines are read, so handles do not build up
                    // over repeated calls.
                    mtApi5Client.IndicatorRelease(key);
                }
            }
            catch
            {
                // Any failure while creating or reading the indicator yields (0, 0), the same
                // value as a failed handle.
                tuple = (0.0, 0.0);
            }

            return tuple;
        }

        /// <summary>
        /// Gets the high.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <param name="chartPeriod">The chart period.</param>
        /// <param name="start">The start.</param>
        /// <returns></returns>
        public double GetHigh(string symbol, ChartPeriod chartPeriod, int start)
        {
            double[] buffer;
            double result = 0.0;

            // Copies the high of the single bar at `start`.
            mtApi5Client.CopyHigh(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), start, 1, out buffer);

            // The copied value is used only when it is above 0; an empty copy or a value of 0 or
            // below leaves the result at 0.
            if (result < buffer.FirstOrDefault())
            {
                result = buffer.FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Gets the Low.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <param name="chartPeriod">The chart period.</param>
        /// <param name="start">The start.</param>
        /// <returns></returns>
        public double GetLow(string symbol, ChartPeriod chartPeriod, int start)
        {
            double[] buffer;
            double result = 0.0;

            // Copies the low of the single bar at `start`.
            mtApi5Client.CopyLow(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), start, 1, out buffer);

            // Same test as GetHigh: only a positive copied low replaces the starting 0.
            if (result < buffer.FirstOrDefault())
            {
                result = buffer.FirstOrDefault();
            }

            return result;
        }


        public double GetDigitCount(string symbol)
        {
            // Returns -1 when there is no client, which no real digit count can be.
            if (mtApi5Client is null) return -1;

            return mtApi5Client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_DIGITS);
        }

        public double GetPointValue(string symbol)
        {
            if (mtApi5Client is null) return 0.0;
            // Reads the symbol's tick value from the trade settings.
            return mtApi5Client.SymbolInfoDouble(symbol, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_VALUE);
        }

        public (int Shift, double HighValue) GetHighest(string symbol, ChartPeriod chartPeriod, SeriesIdentifier type,
            int count, int start)
        {
            int shift = -1;
            double result = 0.0;
            double[] buffer;

            // Reads one bar per step, from `start` up to `start + count - 1`. If `count` is 0 or
            // less, the loop does not run and (-1, 0) is returned.
            for (int i = start; i < start + count; i++)
            {
                mtApi5Client.CopyHigh(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), i, 1, out buffer);

                // A result of 0 means no value has been taken yet, so the first bar read always
                // wins. Scanning starts at bar `start`.
                if (result < buffer.FirstOrDefault() || result == 0)
                {
                    result = buffer.FirstOrDefault();
                    // The bar index is kept with its value. Example: start 2, count 3 and highs
                    // 1.10, 1.12, 1.11 give (3, 1.12).
                    shift = i;
                }
            }

            return (shift, result);
        }

        public (int Shift, double HighValue) GetLowest(string symbol, ChartPeriod chartPeriod, SeriesIdentifier type,
            int count, int start)
        {
            int shift = -1;
            double result = 0.0;
            double[] buffer;

            // Reads the lows the same way, from `start` up to `start + count - 1`.
            for (int i = start; i < start + count; i++)
            {
                mtApi5Client.CopyLow(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), i, 1, out buffer);

                // A result of 0 lets the first bar win, and after that any lower value replaces
                // it. Example: lows 1.09, 1.07, 1.08 from start 0 give (1, 1.07).
                if (result > buffer.FirstOrDefault() || result == 0)
                {
                    result = buffer.FirstOrDefault();
                    shift = i;
                }
            }

            return (shift, result);
        }

        public double GetRsi(string symbol, int timeFrame, int period, int appliedPrice, int shift)
        {
            // The integer time frame and applied price are cast directly to the MT5 enums, so
            // callers must pass MT5 enum values.
            int handle = mtApi5Client.iRSI(symbol, (ENUM_TIMEFRAMES) timeFrame, period, (ENUM_APPLIED_PRICE) appliedPrice);

            if (handle == -1) return 0;

            // Buffer 0 is read at `shift`.
            var value = GetBufferValue(handle, 0, shift);
            // Releases the handle after the single read.
            mtApi5Client.IndicatorRelease(handle);
            return value;
        }

        public DateTime GetDateTimeFromIndex(string symbol, ChartPeriod chartPeriod, int index)
        {
            var result =
                mtApi5Client.CopyTime(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), index, 1, out var dates);

            // Null here means nothing was copied; an empty array gives DateTime.MinValue through
            // FirstOrDefault.
            if (dates == null)
                return DateTime.MinValue;

            return dates.FirstOrDefault();
        }

        public int GetBarBetweenTime(string symbol, ChartPeriod chartPeriod, DateTime startDatetime,
            DateTime endDateTime)
        {
            // Counts the bars of this period that fall between the two times.
            return mtApi5Client.Bars(symbol, MetaTraderManager.GetMt5TimeFrame(chartPeriod), startDatetime, endDateTime);
        }

        public string AccountServer()
        {
            // Returns null instead of throwing when there is no client.
            return mtApi5Client?.AccountInfoString(ENUM_ACCOUNT_INFO_STRING.ACCOUNT_SERVER);
        }

        public string AccountCompany()
        {
            return mtApi5Client?.AccountInfoString(ENUM_ACCOUNT_INFO_STRING.ACCOUNT_COMPANY);
        }

        #endregion Account Information

        #region Server Connectivity and Messages

        public void BeginConnect(int port)
        {
            if (mtApi5Client == null) return;
            // Only starts the connection; the outcome arrives later through
            // ConnectionStateChanged.
            mtApi5Client.BeginConnect(port);
        }

        public void DisconnectClient()
        {
            // Starts the disconnect; the resulting state change is reported through the connection
            // event.
            mtApi5Client.BeginDisconnect();
        }

        public string GetLastError()
        {
            // A missing client is shown as error code 0.
            var lastError = mtApi5Client?.GetLastError() ?? 0;
            return $"{lastError}: Curently this functionality not supported by MT5.";
        }

        /// <summary>
        /// Gets the order.
        /// </summary>
        /// <param name="orderNumber">The order number.</param>
        /// <param name="selectMode">The select mode.</param>
        /// <param name="selectSource">The select source.</param>
        /// <returns></returns>
        public IMetatraderOrder GetOrder(long orderNumber, OrderSelectMode selectMode, OrderSelectSource selectSource)
        {
            // Looks the number up in three stages: first as a pending order, then as an open
            // position, then in the deal history. The first stage that succeeds builds the result;
            // an exception is logged and gives null.
            try
            {
                if (mtApi5Client == null) return null;
                //select by ticket
                if (mtApi5Client.OrderGetTicket((int) orderNumber) >= 0)
                {
                    if (mtApi5Client.OrderSelect((ulong) orderNumber))
                    {
                        // The pending-order result carries only the number and the current volume;
                        // it has no price, and its times are set to the current local time.
                        var openPrice = 0.0;

                        return new MetatraderOrder(0,
                            DateTime.Now,
                            "",
                            DateTime.Now,
                            0,
                            openPrice,
                            0,
                            orderNumber,
                            0,
                            mtApi5Client.OrderGetDouble(ENUM_ORDER_PROPERTY_DOUBLE.ORDER_VOLUME_CURRENT));
                    }
                }

                //select by position number
                if (mtApi5Client.PositionGetTicket((int) orderNumber) >= 0)
                {
                    // The Position*Get calls read from the selected position, so this selection
                    // must succeed before them.
                    if (mtApi5Client.PositionSelectByTicket((ulong) orderNumber))
                    {
                        var currentPrice = mtApi5Client.PositionGetDouble(ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PRICE_CURRENT);
                        var tp = mtApi5Client.PositionGetDouble(ENUM_POSITION_PROPERTY_DOUBLE.POSITION_TP);
                        var comment = mtApi5Client.PositionGetString(ENUM_POSITION_PROPERTY_STRING.POSITION_COMMENT);
                        var profit = mtApi5Client.PositionGetDouble(ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PROFIT);
                        var sl = mtApi5Client.PositionGetDouble(ENUM_POSITION_PROPERTY_DOUBLE.POSITION_SL);
                        var openPrice = mtApi5Client.PositionGetDouble(ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PRICE_OPEN);

                        return new MetatraderOrder(currentPrice,
                            DateTime.Now,
                            comment,
                            DateTime.Now,
                            0,
                            profit,
                            tp,
                            orderNumber,
                            sl,
                            openPrice);
                    }
                }

                // Deal history is searched only when neither a pending order nor an open position
                // matched.
                if (mtApi5Client.HistoryDealGetTicket((int) orderNumber) >= 0)
                {
                    // select orders from history
                    if (mtApi5Client.HistorySelectByPosition(orderNumber))
                    {
                        double closePrice = 0.0;
                        double profit = 0.0;
                        DateTime closeTime = DateTime.Now;
                        var historyDealsTotal = mtApi5Client.HistoryDealsTotal();
                        string comment = string.Empty;
                        // Each deal overwrites the price, comment, profit and time, and the loop
                        // stops at the first deal with non-zero profit. Example: deals with
                        // profits 0 and 12.5 stop at the second. If no deal has profit, the last
                        // deal read is used.
                        for (int i = 0; i < historyDealsTotal; i++)
                        {
                            var ticket = mtApi5Client.HistoryDealGetTicket(i);

                            if (ticket <= 0) continue;

                            closePrice =
                                mtApi5Client.HistoryDealGetDouble(ticket, ENUM_DEAL_PROPERTY_DOUBLE.DEAL_PRICE);

                            comment = mtApi5Client.HistoryDealGetString(ticket, ENUM_DEAL_PROPERTY_STRING.DEAL_COMMENT);

                            profit =
                                mtApi5Client.HistoryDealGetDouble(ticket, ENUM_DEAL_PROPERTY_DOUBLE.DEAL_PROFIT);

                            var time = mtApi5Client.HistoryDealGetInteger(ticket, ENUM_DEAL_PROPERTY_INTEGER.DEAL_TIME);

                            // A deal time of 0 falls back to the local current time; otherwise the
                            // Unix seconds are converted.
                            closeTime = time == 0 ? DateTime.Now : DateTimeHelper.UnixTimeStampToDateTime((int) time);

                            if (profit != 0)
                            {
                                break;
                            }
                        }


                        return new MetatraderOrder(closePrice,
                            closeTime,
                            comment,
                            DateTime.Now,
                            75,
                            profit,
                            0,
                            orderNumber, 0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return null;
        }

        public int GetOrdersCount(OrderSelectSource orderSelectSource)
        {
            // Counts open positions only; the source argument does not change the result.
            return mtApi5Client?.PositionsTotal() ?? 0;
        }

        #endregion Server Connectivity and Messages

        #region Order and Symbol Info

        public bool IsPairDisabled(bool close = true)
        {
            // Chart id 0 is the current chart, so this checks that chart's symbol.
            var symbol = mtApi5Client.ChartSymbol(0);
            // True when the symbol's trade mode is 0, which MT5 uses for disabled trading, despite
            // the variable's name.
            var tradeAllowed = mtApi5Client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0;

            if (tradeAllowed && close)
            {
                // With `close` set, a disabled symbol also has its current chart closed.
                mtApi5Client.ChartClose(0);
            }


            return tradeAllowed;
        }


        public bool IsPairDisabled(string symbol)
        {
            return mtApi5Client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0;
        }

        public double MarketInfo(string symbol, MarketInfoModeType marketInfoModeType,
            bool ignoreDisabledPair = false)
        {
            // Modes with no case below keep this bid default; MODE_PROFITCALCMODE is answered
            // separately further down.
            var type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;


            switch (marketInfoModeType)
            {
                case MarketInfoModeType.MODE_BID:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                    break;

                case MarketInfoModeType.MODE_ASK:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                    break;

                case MarketInfoModeType.MODE_TICKVALUE:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_VALUE;
                    break;

                case MarketInfoModeType.MODE_TICKSIZE:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_SIZE;
                    break;

                case MarketInfoModeType.MODE_MINLOT:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MIN;
                    break;
                case MarketInfoModeType.MODE_LOTSTEP:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_STEP;

                    break;
                case MarketInfoModeType.MODE_MAXLOT:
                    type = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MAX;
                    break;
            }

            // A symbol whose trade mode is 0 returns 0 for every mode, unless the caller asks to
            // ignore that.
            if (mtApi5Client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0)
            {
                if (!ignoreDisabledPair)
                {
                    return 0;
                }
            }

            // A symbol missing from Market Watch is selected first, then the thread blocks for 50
            // ms before the value is read.
            if (mtApi5Client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SELECT) == 0)
            {
                SelectSymbol(symbol);
                Task.Delay(50).Wait();
            }

            if (marketInfoModeType == MarketInfoModeType.MODE_PROFITCALCMODE)
            {
                // The calculation mode is an integer property, so it is read with
                // SymbolInfoInteger and returned as a double.
                return mtApi5Client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_CALC_MODE);
            }

            return mtApi5Client.SymbolInfoDouble(symbol, type);
        }

        public bool OrderClose(long orderNumber)
        {
            if (mtApi5Client == null) return false;
            // Closes the whole position, allowing the configured slippage as the price deviation.
            return mtApi5Client.PositionClose((ulong) orderNumber, Slippage);
        }

        public bool OrderCancel(long orderNumber)
        {
            // TRADE_ACTION_REMOVE deletes a pending order by its ticket; it does not close a
            // position.
            var request = new MqlTradeRequest()
            {
                Action = ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_REMOVE,
                Order = (ulong) orderNumber
            };

            // The result is true only when the terminal reports that the request was sent
            // successfully.
            if (mtApi5Client.OrderSend(request, out var result))
            {
                return true;
            }


            return false;
        }


        public bool OrderClosePartially(long orderNumber, ForexItem item, double lots)
        {
            if (mtApi5Client == null) return false;
            // Only a position that can be selected by this ticket is closed; otherwise false is
            // returned without a request.
            if (!mtApi5Client.PositionSelectByTicket((ulong) orderNumber)) return false;
            // Closes `lots` of the position with the widest possible deviation, ulong.MaxValue.
            return mtApi5Client.PositionClosePartial((ulong) orderNumber, lots, ulong.MaxValue);
        }

        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
        {
            // TRADE_ACTION_SLTP changes only the stop loss and take profit of the position with
            // this ticket.
            var request = new MqlTradeRequest
            {
                Action = ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_SLTP,
                Position = (ulong) orderNumber,
                Sl = newStopLoss,
                Tp = newTp,
                Order = (ulong) orderNumber,
                Type_filling = ENUM_ORDER_TYPE_FILLING.ORDER_FILLING_FOK
            };

            if (mtApi5Client == null) return false;
            var orderSend = mtApi5Client.OrderSend(request, out var result);

            // The trade result is logged whether or not the request succeeded.
            Logger.Log(result.ToString());

            return orderSend;
        }

        public long OrderSend(string itemSymbol, ActionType tradeOperation, double itemLots, double itemSymbolValue,
            double itemStopLoss, double itemTp1, string comment, DateTime expiration)

        {
            // The order type is worked out before the null check; it is used in both branches.
            var tradeOperationType = ConvertActionTypeToOrderType(tradeOperation);
            MqlTradeResult result;

            if (mtApi5Client == null) return -1;

            // When MoneyManager.IsOderAction returns false, a position is opened at once;
            // otherwise a pending order with an expiry is sent.
            if (!MoneyManager.IsOderAction(tradeOperation))
            {
                mtApi5Client.PositionOpen(itemSymbol, tradeOperationType, itemLots, itemSymbolValue,
                    itemStopLoss,
                    itemTp1, comment, out result);
            }
            else
            {
                DateTime datetime = mtApi5Client.TimeCurrent();

                // The expiry is moved from local time to server time by adding the time still left
                // until expiry to the server's current time. Example: expiry two hours from now
                // and server time 10:00 give 12:00.
                var offset = (expiration.ToUniversalTime() - DateTime.UtcNow);
                var time = datetime + offset;

                MqlTradeRequest orderRequest = new MqlTradeRequest
                {
                    Action = ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_PENDING,
                    Symbol = itemSymbol,
                    Comment = comment,
                    Deviation = Slippage,
                    Price = itemSymbolValue,
                    Sl = itemStopLoss,
                    Tp = itemTp1,
                    Type_filling = ENUM_ORDER_TYPE_FILLING.ORDER_FILLING_FOK,
                    Type = tradeOperationType,
                    Volume = itemLots,
                    Expiration = time,
                    Type_time = ENUM_ORDER_TYPE_TIME.ORDER_TIME_SPECIFIED,
                };

                mtApi5Client.OrderSend(orderRequest, out result);
            }

            // Both branches fill `result`, so it is logged and checked in one place.
            Logger.Log(result.ToString());

            // This exact comment text from the trade result is turned into a specific
            // OrderBotPaused error.
            if (result.Comment == "OrderBot is currently paused")
            {
                throw new MtExecutionException(MtErrorCode.OrderBotPaused,
                    "OrderBot is currently paused");
            }

            // No order ticket means the send failed, and the broker's comment becomes the
            // exception message.
            if (result.Order <= 0)
            {
                throw new MtExecutionException(MtErrorCode.OrderSendOperationFailed, result.Comment);
            }


            // The ticket is returned as long so it can be passed to OrderClose, OrderModify and
            // GetOrder.
            return (long) result.Order;
        }

        /// <summary>
        /// Receives a symbol name.
        /// </summary>
        /// <param name="pos">Index of a symbol name in a symbol list.</param>
        /// <param name="selected">
        /// If “true”, a symbol name from the list of symbols selected
        /// in MarketWatch, if “false” – symbol name from the general list.
        /// </param>
        /// <returns></returns>
        public string SymbolName(int pos, bool selected)
        {
            // Returns null when there is no client.
            return mtApi5Client?.SymbolName(pos, selected);
        }

        public int SymbolsTotal(bool selected)
        {
            // Returns 0 when there is no client.
            if (mtApi5Client == null) return 0;
            return mtApi5Client.SymbolsTotal(selected);
        }

        /// <summary>
        /// Maps the app's action types to MT5 order types.
        /// </summary>
        private ENUM_ORDER_TYPE ConvertActionTypeToOrderType(ActionType selectedType)
        {
            switch (selectedType)
            {
                case ActionType.Buy:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_BUY;
                case ActionType.Sell:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL;
                case ActionType.BuyLimit:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_BUY_LIMIT;
                case ActionType.SellLimit:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL_LIMIT;
                case ActionType.BuyStop:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_BUY_STOP;
                case ActionType.SellStop:
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL_STOP;

                default:
                    // Any other action type becomes a market sell order.
                    return ENUM_ORDER_TYPE.ORDER_TYPE_SELL;
            }
        }

        /// <summary>
        /// Receives the client's connection events, logs them and raises them again as
        /// MetatraderConnectionState values.
        /// </summary>
        private void ConnectionStateChanged_(object sender, Mt5ConnectionEventArgs eventArgs)
        {
            var type = eventArgs.Status;
            MetatraderConnectionState state;

            Logger.Log(eventArgs.ConnectionMessage);
            Logger.Log(type.ToString());

            switch (type)
            {
                case Mt5ConnectionState.Disconnected:
                    state = MetatraderConnectionState.Disconnected;
                    break;

                case Mt5ConnectionState.Connecting:
                    state = MetatraderConnectionState.Connecting;
                    break;

                case Mt5ConnectionState.Connected:
                    state = MetatraderConnectionState.Connected;
                    break;
                case Mt5ConnectionState.Failed:
                    state = MetatraderConnectionState.Failed;
                    break;
                default:
                    // Any status not listed above is reported as Connected.
                    state = MetatraderConnectionState.Connected;
                    break;
            }

            // Subscribers get only the mapped state; the connection message is logged above.
            ConnectionStateChanged?.Invoke(state);
        }

        public double GetBrokerSpread(string symbol)
        {
            // The spread is a whole number of points, and -1 stands in when there is no client.
            long spread = mtApi5Client?.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SPREAD) ?? -1;

            double tick =
                mtApi5Client?.SymbolInfoDouble(symbol, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_POINT) ?? 0.0;

            // Converts points to price units. Example: 15 points × 0.00001 = 0.00015. With no
            // client the point size is 0, so the product is 0.
            return spread * tick;
        }

        public string GetWalletSymbol()
        {
            // Returns the account's deposit currency.
            return mtApi5Client.AccountInfoString(ENUM_ACCOUNT_INFO_STRING.ACCOUNT_CURRENCY);
        }

        public string GetAccountNumber()
        {
            // The login number is returned as text, or as an empty string when there is no client.
            return mtApi5Client?.AccountInfoInteger(ENUM_ACCOUNT_INFO_INTEGER.ACCOUNT_LOGIN).ToString() ?? string.Empty;
        }

        public double GetContractSize(string symbol)
        {
            try
            {
                // Any exception, or a missing client, gives 0.0.
                return mtApi5Client?.SymbolInfoDouble(symbol, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_CONTRACT_SIZE) ??
                       0.0;
            }
            catch
            {
                return 0.0;
            }
        }

        public bool SelectSymbol(string symbol)
        {
            // Adds the symbol to Market Watch; MarketInfo relies on this before reading values.
            return mtApi5Client?.SymbolSelect(symbol, true) ?? false;
        }

        public long ShowChart(string symbol, bool force = true)
        {
            if (mtApi5Client == null) return -1;

            // With `force` set, a new chart is always opened, even if one already shows this
            // symbol.
            if (force)
            {
                var result = mtApi5Client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_CURRENT);
                return result;
            }


            // Walks the open charts from ChartFirst to ChartNext until -1, which marks the end of
            // the list.
            var firstChartId = mtApi5Client.ChartFirst();

            while (firstChartId != -1)
            {
                var chartSymbol = mtApi5Client.ChartSymbol(firstChartId);
                // Symbols are compared without regard to case, and the first matching chart's id
                // is returned.
                if (chartSymbol.ToLower().Equals(symbol.ToLower()))
                {
                    return firstChartId;
                }

                firstChartId = mtApi5Client.ChartNext(firstChartId);
            }

            // A new chart is opened only when no open chart shows the symbol.
            return mtApi5Client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_CURRENT);
        }

        public (double Upper, double Middle, double Lower) GetBollingerBands(string symbol, int timeFrame, int period,
            int deviation, int bandShift, int appliedPrice, int shift)
        {
            (double Upper, double Middle, double Lower) tuple;
            // -1 is the value iBands returns when it cannot create a handle.
            int error = -1;

            if (mtApi5Client == null)
            {
                return (0.0, 0.0, 0.0);
            }

            // `bandShift` is passed before `deviation`, matching the order of the iBands
            // parameters.
            var key = mtApi5Client.iBands(symbol, (ENUM_TIMEFRAMES) timeFrame, period, bandShift, deviation,
                (ENUM_APPLIED_PRICE) appliedPrice);

            if (key == error) return (0.0, 0.0, 0.0);

            // Buffer 0 is the middle line, buffer 1 the upper band and buffer 2 the lower band,
            // all read at `shift`.
            tuple.Upper = GetBufferValue(key, 1, shift);

            tuple.Lower = GetBufferValue(key, 2, shift);

            tuple.Middle = GetBufferValue(key, 0, shift);

            // Releases the handle after all three lines have been read.
            mtApi5Client.IndicatorRelease(key);

            return tuple;
        }

        public double GetEMA(string symbol, int timeFrame, int maPeriod,
            int maShift, int maMethod, int appliedPrice, int shift)
        {
            if (mtApi5Client == null) return 0.0;

            // The moving-average method comes from `maMethod`, so any MT5 method can be requested,
            // not only exponential.
            var key = mtApi5Client.iMA(symbol, (ENUM_TIMEFRAMES) timeFrame, maPeriod, maShift, (ENUM_MA_METHOD) maMethod,
                (ENUM_APPLIED_PRICE) appliedPrice);

            // A failed handle gives 0.0 without attempting a read.
            if (key == -1) return 0.0;

            // Buffer 0 is read at `shift`.
            var value = GetBufferValue(key, 0, shift);
            mtApi5Client.IndicatorRelease(key);

            return value;
        }

        /// <summary>
        /// Reads `count` values of buffer 0 from the newest bar and then releases the handle, so
        /// the handle cannot be used again afterwards.
        /// </summary>
        private double[] GetBuffersIndicator(int handle, int count = 1)
        {
            double[] buffer = new double[1];
            buffer[0] = 0.0;
            // If nothing is copied, the one-element zero array set up above is returned.
            mtApi5Client?.CopyBuffer(handle, 0, 0, count, out buffer);
            mtApi5Client?.IndicatorRelease(handle);
            return buffer;
        }

        /// <summary>
        /// Shared by every indicator method: copies one value from buffer `bufferIndex` at bar
        /// `shift`.
        /// </summary>
        private double GetBufferValue(int handle, int bufferIndex, int shift)
        {
            double[] buffer = null;
            mtApi5Client?.CopyBuffer(handle, bufferIndex, shift, 1, out buffer);
            // A missing client or an empty copy gives 0.0 instead of throwing.
            return buffer != null && buffer.Length > 0 ? buffer[0] : 0.0;
        }

        #endregion Order Send and Pricing Functions

        #region Event Handlers

        /// <summary>
        /// Raised from ConnectionStateChanged_ each time the client reports a connection change.
        /// </summary>
        public event Action<MetatraderConnectionState> ConnectionStateChanged;

        #endregion Event Handlers
    }
}
