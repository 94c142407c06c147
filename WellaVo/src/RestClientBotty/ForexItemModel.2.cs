/*
 * Carries one trade item: a symbol and its parts, its value, a stop loss, three take-profit
 * levels, an error message and open-state flags.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class ForexItemModel
    {
        public ActionType ExecutionType { get; set; }
        public decimal StopLoss { get; set; } 
        public string Symbol { get; set; } 
        public string SymbolBase { get; set; } 
        public string SymbolQuote { get; set; }
        public decimal SymbolValue { get; set; } 
        public decimal TP1 { get; set; } 
        public decimal TP2 { get; set; }
        public decimal TP3 { get; set; } 
        public string ErrorMessage { get; set; } 

        /// <summary>
        /// None of the four flags has an initializer, so each starts false.
        /// </summary>
        public bool IsTP1Open { get; set; }
        public bool IsTP2Open { get; set; }
        public bool IsTP3Open { get; set; }
        public bool IsSLOpen { get; set; }
    }
}
