using RestClientBotty;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Serialization;
using WellaVo.Model.Enums;
using WellaVo.Model.SmartBotty;
using WellaVo.Managers;
using Newtonsoft.Json;
using Bot.Resources;
using WellaVo.Settings;

namespace WellaVo.Model
{
    /// <summary>
    /// Contains all the necessary information for make a trade operation.
    /// </summary>
    public class ForexItem
    {
        public ForexItem()
        {
            #region Default Values

            // Each item gets its own ID; Clone replaces it, so a copy is never taken for the same
            // trade.
            ID = Guid.NewGuid();
            // The iteration counters start at 1 rather than 0. Code that counts steps from these
            // values expects that starting point.
            SmartPipsIterationTP1 = 1;
            SmartTrailingStopIterationTP1 = 1;
            SmartPipsIterationTP2 = 1;
            SmartTrailingStopIterationTP2 = 1;
            // -1 marks a ticket that the broker has not yet assigned, as distinct from a real
            // ticket number.
            TicketID = -1;
            // Set here as well as lazily in the getter, so a fresh item serializes with a SmartSL
            // object instead of null.
            SmartSL = new SmartSL();
            SmartPipsIterationTP3 = 1;
            SmartTrailingStopIterationTP3 = 1;
            // This is local time. TradeDate is documented as UTC, so do not compare the two
            // directly.
            CreationDate = DateTime.Now;

            #endregion
        }

        /// <summary>
        /// Gets the name of the symbol alias or if not it returns the symbol.
        /// </summary>
        public string SymbolOrAlias => string.IsNullOrEmpty(Alias) ? Symbol : Alias;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ActionType actionType;
        /// <summary>
        /// Contain the type of action.
        /// </summary>
        public ActionType ActionType
        {
            get => actionType;
            set => actionType = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string alias;
        /// <summary>
        /// Contain the Alias of the symbol name.
        /// </summary>
        public string Alias
        {
            get => alias;
            set => alias = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime creationDate;
        /// <summary>
        /// Contain the creation date of the ojbect.
        /// </summary>
        public DateTime CreationDate
        {
            get => creationDate;
            set => creationDate = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? endDateTP1;
        /// <summary>
        /// Contain the end date of the TP1.
        /// </summary>
        public DateTime? EndDateTP1
        {
            get => endDateTP1;
            set => endDateTP1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? endDateTP2;
        /// <summary>
        /// Contain the end date of the TP2.
        /// </summary>
        public DateTime? EndDateTP2
        {
            get => endDateTP2;
            set => endDateTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? endDateTP3;
        /// <summary>
        /// Contain the end date of the TP3.
        /// </summary>
        public DateTime? EndDateTP3
        {
            get => endDateTP3;
            set => endDateTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<long> _listOrderNumber = null;
        /// <summary>
        /// Contain a list of the opened orders (TP1, TP2 and TP3).
        /// </summary>
        public List<long> ListOrderNumber
        {
            // Created on first read, so callers never see null.
            get => _listOrderNumber ?? (_listOrderNumber = new List<long>());
            // Assigning null keeps the existing list, or creates an empty one, instead of clearing
            // the field. This keeps the getter's promise of a non-null list, even when
            // deserialized data holds null.
            set => _listOrderNumber = value ?? _listOrderNumber ?? new List<long>();
        }

        /// <summary>
        /// Contains the lots of the ticket. It's used for TP1 to close the ticket.
        /// </summary>
        public decimal Lots
        {
            get => LotsTP1;
            // Writes the same value to all three orders, and each one is rounded by its own
            // setter. The getter reports only TP1, so after the TP lots are changed one by one,
            // Lots no longer shows TP2 or TP3.
            set
            {
                LotsTP2 = value;
                LotsTP1 = value;
                LotsTP3 = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool slModified;
        /// <summary>
        /// Determine if the SL was modified.
        /// </summary>
        public bool SLModified
        {
            get => slModified;
            set => slModified = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp1Modificated;
        /// <summary>
        /// Determine if was modified the TP1.
        /// </summary>
        public bool TP1Modified
        {
            get => tp1Modificated;
            set => tp1Modificated = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasTP1;
        /// <summary>
        /// Determine if has TP1.
        /// </summary>
        public bool HasTP1
        {
            get => hasTP1;
            set => hasTP1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasTP2;
        /// <summary>
        /// Determine if has TP2.
        /// </summary>
        public bool HasTP2
        {
            get => hasTP2;
            set => hasTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasTP3;
        /// <summary>
        /// Determine if has TP3.
        /// </summary>
        public bool HasTP3
        {
            get => hasTP3;
            set => hasTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isRiskyTrade;
        /// <summary>
        /// Determine if is risky trade.
        /// </summary>
        public bool IsRiskyTrade
        {
            get => isRiskyTrade;
            set => isRiskyTrade = value;
        }

        private double _Profit = 0;
        /// <summary>
        /// Determine the profit between Balance and Equity
        /// </summary>
        public double Profit
        {
            get => _Profit;
            set => _Profit = value;
        }

        private double _Balance = 0;
        /// <summary>
        /// Determine the Balance of the Account
        /// </summary>
        public double Balance
        {
            get => _Balance;
            set => _Balance = value;
        }

        /// <summary>
        /// Determine the symbol of the Home Currency.
        /// </summary>
        public string QuoteHomeCurrency {get;set;}

        /// <summary>
        /// Determine the value of the Home Currency
        /// </summary>
        public decimal QuoteHomeCurrencyValue {get;set;}

        /// <summary>
        /// Determine the pips of the Stop Loss across all symbols.
        /// </summary>
        public decimal SlPips { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isIdPendingTp2;
        /// <summary>
        /// Determine the IDpending is for Tp2 or not.
        /// </summary>
        public bool IsPendingTP2
        {
            get => isIdPendingTp2;
            set => isIdPendingTp2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isIdPendingTp3;

        /// <summary>
        /// Determine the IDpending is for Tp3 or not.
        /// </summary>
        public bool IsPendingTP3
        {
            get => isIdPendingTp3;
            set => isIdPendingTp3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ErrorTP3;
        /// <summary>
        /// Contains the message Error that cannot be closed order3.
        /// </summary>
        public string ErrorTP3
        {
            get => _ErrorTP3;
            set => _ErrorTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ErrorTP2;
        /// <summary>
        /// Contains the message Error that cannot be closed order2.
        /// </summary>
        public string ErrorTP2
        {
            get => _ErrorTP2;
            set => _ErrorTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid id;
        /// <summary>
        /// Determine the ID.
        /// </summary>
        public Guid ID
        {
            get => id;
            set => id = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isSLOpen;
        /// <summary>
        /// Determine if the SL opened.
        /// </summary>
        public bool IsSLOpen
        {
            get => isSLOpen;
            set => isSLOpen = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isTP1Open;
        /// <summary>
        /// Determine if the TP1 opened.
        /// </summary>
        public bool IsTP1Open
        {
            get => isTP1Open;
            set => isTP1Open = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isTP2Open;
        /// <summary>
        /// Determine if the TP2 opened.
        /// </summary>
        public bool IsTP2Open
        {
            get => isTP2Open;
            set => isTP2Open = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isTP3Open;
        /// <summary>
        /// Determine if the TP3 opened.
        /// </summary>
        public bool IsTP3Open
        {
            get => isTP3Open;
            set => isTP3Open = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool martingaleEnabled;
        /// <summary>
        /// Determine if the martingale is enabled.
        /// </summary>
        public bool MartingaleEnabled
        {
            get => martingaleEnabled;
            set => martingaleEnabled = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isSmartBreakevenHit = false;
        /// <summary>
        /// Determine if the SmartBE was hit or not.
        /// </summary>
        public bool SmartBreakevenHit
        {
            get => isSmartBreakevenHit;
            set => isSmartBreakevenHit = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsSmartEntryTP1Moved = false;
        /// <summary>
        /// Determine if the Smart Entry Was moved or not by the price in Order 1.
        /// </summary>
        public bool SmartEntryTP1Moved
        {
            get => _IsSmartEntryTP1Moved;
            set => _IsSmartEntryTP1Moved = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsSmartEntryTP2Moved = false;
        /// <summary>
        /// Determine if the Smart Entry Was moved or not by the price in Order 2.
        /// </summary>
        public bool SmartEntryTP2Moved
        {
            get => _IsSmartEntryTP2Moved;
            set => _IsSmartEntryTP2Moved = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _IsSmartEntryTP3Moved = false;
        /// <summary>
        /// Determine if the Smart Entry Was moved or not by the price in Order 3.
        /// </summary>
        public bool SmartEntryTP3Moved
        {
            get => _IsSmartEntryTP3Moved;
            set => _IsSmartEntryTP3Moved = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _SmartPipsIterationTP1 = 1;
        /// <summary>
        /// Determine the iteration on the SmartBreakeven.
        /// </summary>
        public int SmartPipsIterationTP1
        {
            get => _SmartPipsIterationTP1;
            set => _SmartPipsIterationTP1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _SmartTrailingStopIterationTp1 = 1;
        /// <summary>
        /// Determine the iteration on the SmartTrailingStop.
        /// </summary>
        public int SmartTrailingStopIterationTP1
        {
            get => _SmartTrailingStopIterationTp1;
            set => _SmartTrailingStopIterationTp1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _SmartPipsIterationTP2 = 1;
        /// <summary>
        /// Determine the iteration on the SmartBreakeven.
        /// </summary>
        public int SmartPipsIterationTP2
        {
            get => _SmartPipsIterationTP2;
            set => _SmartPipsIterationTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _SmartTrailingStopIterationTp2 = 1;
        /// <summary>
        /// Determine the iteration on the SmartTrailingStop.
        /// </summary>
        public int SmartTrailingStopIterationTP2
        {
            get => _SmartTrailingStopIterationTp2;
            set => _SmartTrailingStopIterationTp2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _TP1ModificationFailed = false;
        /// <summary>
        /// Determine if the modification in TP1 failed.
        /// </summary>
        public bool TP1ModificationFailed
        {
            get => _TP1ModificationFailed;
            set => _TP1ModificationFailed = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _TP2ModificationFailed = false;
        /// <summary>
        /// Determine if the modification in TP2 failed.
        /// </summary>
        public bool TP2ModificationFailed
        {
            get => _TP2ModificationFailed;
            set => _TP2ModificationFailed = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _TP3ModificationFailed = false;
        /// <summary>
        /// Determine if the modification in TP3 failed.
        /// </summary>
        public bool TP3ModificationFailed
        {
            get => _TP3ModificationFailed;
            set => _TP3ModificationFailed = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int smartPipsIterationTP3 = 1;
        /// <summary>
        /// Determine the iteration on the SmartBreakeven for TP3.
        /// </summary>
        public int SmartPipsIterationTP3
        {
            get => smartPipsIterationTP3;
            set => smartPipsIterationTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _SmartTrailingStopIterationTp3 = 1;
        /// <summary>
        /// Determine the iteration on the SmartTrailingStop of the TP3.
        /// </summary>
        public int SmartTrailingStopIterationTP3
        {
            get => _SmartTrailingStopIterationTp3;
            set => _SmartTrailingStopIterationTp3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SmartSL smartSL;
        /// <summary>
        /// Smart SL is a filter Martingale for Risky Trades.
        /// </summary>
        public SmartSL SmartSL
        {
            // Created on first read, so a null from the setter or from deserialized data never
            // reaches callers.
            get => smartSL ?? (smartSL = new SmartSL());
            set => smartSL = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool smartTP1WasSet;
        /// <summary>
        /// Determine if the TP was set or not.
        /// </summary>
        public bool SmartTP1WasSet
        {
            get => smartTP1WasSet;
            set => smartTP1WasSet = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool smartTP2WasSet;
        /// <summary>
        /// Determine if the TP was set or not.
        /// </summary>
        public bool SmartTP2WasSet
        {
            get => smartTP2WasSet;
            set => smartTP2WasSet = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal smartSL_StopLoss;
        /// <summary>
        /// Stop Loss Number for Tp Order1.
        /// </summary>
        public decimal StopLoss
        {
            get => smartSL_StopLoss;
            set => smartSL_StopLoss = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _StopLossSmartLaunchTP2;
        public decimal StopLossSmartLaunchTP2
        {
            get => _StopLossSmartLaunchTP2;
            set => _StopLossSmartLaunchTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _SymbolValueSmartLaunchTP2;
        public decimal SymbolValueSmartLaunchTP2
        {
            get => _SymbolValueSmartLaunchTP2;
            set => _SymbolValueSmartLaunchTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _StopLossSmartLaunchTP3 = 0;
        public decimal StopLossSmartLaunchTP3
        {
            get => _StopLossSmartLaunchTP3;
            set => _StopLossSmartLaunchTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _SymbolValueSmartLaunchTP3 = 0;
        public decimal SymbolValueSmartLaunchTP3
        {
            get => _SymbolValueSmartLaunchTP3;
            set => _SymbolValueSmartLaunchTP3 = value;
        }

        /// <summary>
        /// Contain sl value.
        /// </summary>
        public decimal StopLossValue
        {
            get => StopLossValueTP1;
            // Fans the value out to all three orders. The getter reads only TP1, so values set per
            // TP can differ from what this property returns.
            set
            {
                StopLossValueTP3 = value;
                StopLossValueTP2 = value;
                StopLossValueTP1 = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _StopLossValueTP1;
        /// <summary>
        /// Contain sl value TP1.
        /// </summary>
        public decimal StopLossValueTP1
        {
            get => _StopLossValueTP1;
            set => _StopLossValueTP1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _StopLossValueTP2;
        /// <summary>
        /// Contain sl value TP2.
        /// </summary>
        public decimal StopLossValueTP2
        {
            get => _StopLossValueTP2;
            set => _StopLossValueTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _StopLossValueTP3;
        /// <summary>
        /// Contain sl value TP3.
        /// </summary>
        public decimal StopLossValueTP3
        {
            get => _StopLossValueTP3;
            set => _StopLossValueTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string symbol;
        /// <summary>
        /// Contain the symbol of the ticket.
        /// </summary>
        public string Symbol
        {
            get => symbol;
            set => symbol = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _SymbolBase;
        /// <summary>
        /// Contain the symbol of the ticket Base.
        /// </summary>
        public string SymbolBase
        {
            get => _SymbolBase;
            set => _SymbolBase = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _SymbolQuote;
        /// <summary>
        /// Contain the symbol of the ticket Quote.
        /// </summary>
        public string SymbolQuote
        {
            get => _SymbolQuote;
            set => _SymbolQuote = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal symbolValue;
        /// <summary>
        /// Contain the average price of the symbol when the ticket was executed.
        /// </summary>
        public decimal SymbolValue
        {
            get => symbolValue;
            set => symbolValue = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tp1;
        /// <summary>
        /// Value to take profit.
        /// </summary>
        public decimal TP1
        {
            get => tp1;
            set => tp1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp1Canceled;
        /// <summary>
        /// Determine if the TP1 was canceled.
        /// </summary>
        public bool TP1Canceled
        {
            get => tp1Canceled;
            set => tp1Canceled = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp1Finish;
        /// <summary>
        /// Determine if the TP1 was closed.
        /// </summary>
        public bool TP1Finish
        {
            get => tp1Finish;
            set => tp1Finish = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tp1WinValue;
        /// <summary>
        /// Determine the win value on the TP1.
        /// </summary>
        public decimal TP1WinValue
        {
            get => tp1WinValue;
            set => tp1WinValue = value;
        }

        /// <summary>
        /// When should the ticket be closed.
        /// </summary>
        public decimal TP2
        {
            get => tp2;
            set => tp2 = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tp2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp2Canceled;
        /// <summary>
        /// Determine if the tp2 was canceled.
        /// </summary>
        public bool TP2Canceled
        {
            get => tp2Canceled;
            set => tp2Canceled = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp2Finish;
        /// <summary>
        /// Determine if the TP2 was closed.
        /// </summary>
        public bool TP2Finish
        {
            get => tp2Finish;
            set => tp2Finish = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tp2WinValue;
        /// <summary>
        /// Determine the win value on the TP2.
        /// </summary>
        public decimal TP2WinValue
        {
            get => tp2WinValue;
            set => tp2WinValue = value;
        }

        /// <summary>
        /// When should the ticket be closed.
        /// </summary>
        public decimal TP3
        {
            get => tp3;
            set => tp3 = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tp3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp3Canceled;
        /// <summary>
        /// Determine if the tp3 was canceled.
        /// </summary>
        public bool TP3Canceled
        {
            get => tp3Canceled;
            set => tp3Canceled = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool tp3Finish;
        /// <summary>
        /// Determine if the TP3 was closed.
        /// </summary>
        public bool TP3Finish
        {
            get => tp3Finish;
            set => tp3Finish = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal tp3WinValue;
        /// <summary>
        /// Determine the win value on the TP3.
        /// </summary>
        public decimal TP3WinValue
        {
            get => tp3WinValue;
            set => tp3WinValue = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? tradeDate;
        /// <summary>
        /// Contain the date the ticket was executed. UTC
        /// </summary>
        public DateTime? TradeDate
        {
            // Null until the trade runs. ToCSV then writes the export time in its place.
            get => tradeDate;
            set => tradeDate = value;
        }

        #region CloseTimeTP
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? closeTimeTP1;
        /// <summary>
        /// Contain the date the TP1 ticket was completed or canceled.
        /// </summary>
        public DateTime? CloseTimeTP1
        {
            get => closeTimeTP1;
            set => closeTimeTP1 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? closeTimeTP2;
        /// <summary>
        /// Contain the date the TP2 ticket was completed or canceled.
        /// </summary>
        public DateTime? CloseTimeTP2
        {
            get => closeTimeTP2;
            set => closeTimeTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? closeTimeTP3;
        /// <summary>
        /// Contain the date the TP3 ticket was completed or canceled.
        /// </summary>
        public DateTime? CloseTimeTP3
        {
            get => closeTimeTP3;
            set => closeTimeTP3 = value;
        }
        #endregion CloseTimeTP

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool wasPartialTP1toTP2 = false;
        /// <summary>
        /// Determine if the trade has gone from TP1 to TP2
        /// </summary>
        public bool WasPartialTP1toTP2
        {
            get => wasPartialTP1toTP2;
            set => wasPartialTP1toTP2 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool wasPartialTP1toTP3 = false;
        /// <summary>
        /// Determine if the trade has gone from TP1 to TP3
        /// </summary>
        public bool WasPartialTP1toTP3
        {
            get => wasPartialTP1toTP3;
            set => wasPartialTP1toTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool wasPartialTP2toTP3;
        /// <summary>
        /// Determine if the trade has gone from TP2 to TP3
        /// </summary>
        public bool WasPartialTP2toTP3
        {
            get => wasPartialTP2toTP3;
            set => wasPartialTP2toTP3 = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool uniqueTp1WasBE;
        /// <summary>
        /// Determine if the full trade was at BE.
        /// </summary>
        public bool UniqueTp1WasBE
        {
            get => uniqueTp1WasBE;
            set => uniqueTp1WasBE = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool uniqueTp2WasBE;
        /// <summary>
        /// Determine if the full trade was at BE.
        /// </summary>
        public bool UniqueTp2WasBE
        {
            get => uniqueTp2WasBE;
            set => uniqueTp2WasBE = value;
        }

        #region Lot/TP

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _lotstp1;
        /// <summary>
        /// Contains the lots of the ticket. It's used for TP1 to close the ticket.
        /// </summary>
        public decimal LotsTP1
        {
            get => _lotstp1;
            // The value is rounded when it is stored, so reading it back can differ from what was
            // assigned. The number of decimal places depends on
            // MoneyManager.IsSyntheticAndTreeDigit(this), which looks at this item's current
            // state. Set Symbol and the other fields it relies on before setting the lots, or the
            // rounding may use the wrong precision.
            set => _lotstp1 = Math.Round(value, MoneyManager.IsSyntheticAndTreeDigit(this) ?
                        Bot.Resources.UIResources.Value.LotsDecimalPlaces
                        : Bot.Resources.UIResources.Value.LotsDecimalPlacesValue );
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _lotstp2;
        /// <summary>
        /// Contains the lots of the ticket. It's used for TP2 to close the ticket.
        /// </summary>
        public decimal LotsTP2
        {
            get => _lotstp2;
            // The same rounding rule as LotsTP1; it depends on this item's state at the moment of
            // assignment.
            set => _lotstp2 = Math.Round(value, MoneyManager.IsSyntheticAndTreeDigit(this) ?
                        Bot.Resources.UIResources.Value.LotsDecimalPlaces
                        : Bot.Resources.UIResources.Value.LotsDecimalPlacesValue );
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _lotstp3;
        /// <summary>
        /// Contains the lots of the ticket. It's used for TP3 to close the ticket.
        /// </summary>
        public decimal LotsTP3
        {
            get => _lotstp3;
            // The same rounding rule as LotsTP1; it depends on this item's state at the moment of
            // assignment.
            set => _lotstp3 = Math.Round(value, MoneyManager.IsSyntheticAndTreeDigit(this) ?
                        Bot.Resources.UIResources.Value.LotsDecimalPlaces
                        : Bot.Resources.UIResources.Value.LotsDecimalPlacesValue );
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long orderNumberTP1;
        /// <summary>
        /// Contain the number of the order.
        /// </summary>
        public long OrderNumberTP1
        {
            get => orderNumberTP1;
            // Every number ever assigned is recorded in ListOrderNumber without duplicates.
            // Replacing the number does not remove the old one. The default 0 is also added if it
            // is assigned explicitly.
            set
            {
                // The Contains check keeps one entry per number when TP1, TP2 and TP3 share an
                // order, or when the setter runs again during deserialization.
                if (!ListOrderNumber.Contains(value))
                    ListOrderNumber.Add(value);
                orderNumberTP1 = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long orderNumberTP2;
        /// <summary>
        /// Contain the number of the order.
        /// </summary>
        public long OrderNumberTP2
        {
            get => orderNumberTP2;
            set
            {
                // The same bookkeeping as OrderNumberTP1; the list is shared across all three
                // orders.
                if (!ListOrderNumber.Contains(value))
                    ListOrderNumber.Add(value);
                orderNumberTP2 = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long orderNumberTP3;
        /// <summary>
        /// Contain the number of the order.
        /// </summary>
        public long OrderNumberTP3
        {
            get => orderNumberTP3;
            set
            {
                // The same bookkeeping as OrderNumberTP1; the list is shared across all three
                // orders.
                if (!ListOrderNumber.Contains(value))
                    ListOrderNumber.Add(value);
                orderNumberTP3 = value;
            }
        }
        #endregion

        /// <summary>
        /// Contains the Ticket ID.
        /// </summary>
        public long TicketID { get; set; }
        /// <summary>
        /// Contains the Telegram MessageID
        /// </summary>
        public string MessageID { get; set; }
        /// <summary>
        /// Contains the lots step for full reduction.
        /// </summary>
        public double LotStep { get; set; }
        /// <summary>
        /// Contains the symbol minimal lot.
        /// </summary>
        public double MinLot { get; set; }

        #region Description
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string descriptionValue;
        /// <summary>
        /// Get the channel description.
        /// </summary>
        public string DescriptionValue
        {
            get => descriptionValue;
            set => descriptionValue = value;
        }
        /// <summary>
        /// Get the channel description.
        /// </summary>
        public string Description()
        {
            if (string.IsNullOrEmpty(DescriptionValue) == false)
                return DescriptionValue;

            // This is a substring match, so a ChatID whose digits appear inside a longer ID in
            // MessageID also matches. When several chats match, the first one in the list wins. A
            // null MessageID throws here.
            TelegramChat foundSymbol = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains($"{a.ChatID}"));

            if (foundSymbol is null)
            {
                // The "none" label is cached as the description when no chat matches, so later
                // calls return it without another lookup.
                DescriptionValue = Bot.Resources.UIResources.lblNone;
            }
            else if (string.IsNullOrEmpty(foundSymbol.Alias) == false)
            {
                DescriptionValue = foundSymbol.Alias;
            }
            else if(string.IsNullOrEmpty(foundSymbol.Name) == false)
            {
                DescriptionValue = foundSymbol.Name;
            }
            else
            {
                // A matched chat with neither an alias nor a name is shown the same way as no
                // match.
                DescriptionValue = Bot.Resources.UIResources.lblNone;
            }
            return DescriptionValue;
        }

        /// <summary>
        /// The same substring lookup as Description(), but it is not cached and is evaluated on
        /// every call. An item with no matching chat is rated Low.
        /// </summary>
        public ChannelTradeRisk ChannelTradeRisk()
        {
            TelegramChat foundSymbol = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains($"{a.ChatID}"));

            return foundSymbol is null ? Model.Enums.ChannelTradeRisk.Low : foundSymbol.RiskChannel;
        }
        #endregion Description

        /// <summary>
        /// Makes a deep copy by a JSON round trip with the shared serializer settings. Only members
        /// the serializer writes and reads survive, so a new property that it ignores comes back at
        /// its default. The copy gets a fresh ID and creation time, so it is never treated as the
        /// same trade as its source.
        /// </summary>
        public static ForexItem Clone(ForexItem forexItem)
        {
            var serializedItem = JsonConvert.SerializeObject(forexItem, WellaVo.Settings.SettingsManager.SerializerSettings);
            // Deserializing runs the constructor and then the property setters. Because of that,
            // the OrderNumberTP setters add their values to ListOrderNumber again, and the Lots
            // setters round again.
            ForexItem item = JsonConvert.DeserializeObject<ForexItem>(serializedItem, SettingsManager.SerializerSettings);
            // The copy is given a fresh ID and creation time so that it is not treated as the same
            // trade as its source.
            item.ID = Guid.NewGuid();
            item.CreationDate = DateTime.Now;
            return item;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string actualMessage;
        /// <summary>
        /// Contains original message from telegram channel
        /// </summary>
        public string OriginalMessage
        {
            get => actualMessage;
            set => actualMessage = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long messageID;
        /// <summary>
        /// Contains the customID need for Top TP1
        /// </summary>
        public long CustomMessageID
        {
            get => messageID;
            set => messageID = value;
        }

        /// <summary>
        /// Builds one CSV row with a leading and a trailing empty column. Values are written with
        /// the current culture, so a decimal comma or a comma in the channel name will shift the
        /// columns. A missing TradeDate is written as the export time, and a missing close time is
        /// written as the "none" label.
        /// </summary>
        public string ToCSV()
        {
            // Description() may write DescriptionValue as a side effect, so exporting a row can
            // fill in the cached channel name.
            return $",{Description()},{Symbol},{ActionType},{Lots},{SymbolValue},{StopLoss},{TP1},{TP2},{TP3},{Profit},{Balance},{TradeDate ?? DateTime.Now},{CloseTimeTP1?.ToString() ?? Bot.Resources.UIResources.lblNone},{CloseTimeTP2?.ToString() ?? Bot.Resources.UIResources.lblNone},{CloseTimeTP3?.ToString() ?? Bot.Resources.UIResources.lblNone},";
        }
    }
}
