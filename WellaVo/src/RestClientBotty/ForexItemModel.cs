using System.ComponentModel;
using RestClientBotty.Enums;

namespace RestClientBotty
{
    public class ForexItemModel // Item
    {
        /// <summary>
        /// Execution type: Buy or Sell
        /// </summary>
        public ActionType ExecutionType { get; set; }

        /// <summary>
        /// StopLoss in pips
        /// </summary>
        public decimal StopLoss { get; set; }

        /// <summary>
        /// Symbol: XAUUSD
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// SymbolBase: XAU
        /// </summary>
        public string SymbolBase { get; set; }

        /// <summary>
        /// SymbolQuote: USD
        /// </summary>
        public string SymbolQuote { get; set; }

        /// <summary>
        /// The value of the symbol when the signal is generated.
        /// </summary>

        public decimal SymbolValue { get; set; }

        /// <summary>
        /// Take Profit 1
        /// </summary>
        public decimal TP1 { get; set; }

        /// <summary>
        /// Take Profit 2
        /// </summary>
        public decimal TP2 { get; set; }

        /// <summary>
        /// Take Profit 3
        /// </summary>
        public decimal TP3 { get; set; }

        public string ErrorMessage { get; set; }

        public bool IsTP1Open { get; set; }

        public bool IsTP2Open { get; set; }

        public bool IsTP3Open { get; set; }

        public bool IsSLOpen { get; set; }

        public bool TPNotFound { get; set; }

        public bool SLNotFound { get; set; }

        /// <summary>
        /// DefaultValue only informs serializers and designers; the property starts at zero anyway
        /// because that is the decimal default.
        /// </summary>
        [DefaultValue(0)]
        public decimal PriceRangeRightValue { get; set; }

        /// <summary>
        /// A right value of exactly zero means there is no range, and the signal carries the single
        /// price SymbolValue. Example: SymbolValue 1.1000 with a right value of 1.1050 gives the
        /// range 1.1000 to 1.1050.
        /// </summary>
        public bool PriceRanged => this.PriceRangeRightValue != decimal.Zero;

        /// <summary>
        /// The left bound is always SymbolValue and has no storage of its own, so only the right
        /// value marks a range.
        /// </summary>
        public decimal PriceRangeLeftValue => this.SymbolValue;
    }
}
