/*
 * Holds a lot-sizing request and its results as plain settable properties with no logic of its
 * own. Because it inherits every ForexItemModel property, it can be passed wherever the base type
 * is expected.
 */
using RestClientBotty.Enums;
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class ForexItemLotModel : ForexItemModel
    {
        public double ContractSize { get; set; }
        public decimal Pips { get; set; } 
        public int RiskPercentage { get; set; } 
        public double RiskPercentageDouble { get; set; } 
        public int AccountAmount { get; set; } 
        public string AccountCurrency { get; set; } 
        public decimal QuoteHomeCurrencyValue { get; set; } 
        /// <summary>
        /// The result properties are decimal while broker values such as TickSize are double, so
        /// code that combines them needs an explicit cast.
        /// </summary>
        public decimal MicroLotResult { get; set; } 
        public decimal MicroLotValueUSDResult { get; set; }
        public double MinLot { get; set; } 
        public double TickSize { get; set; } 
        public double TickValue { get; set; } 
        public double LotStep { get; set; } 
        public double LotMax { get; set; } 
        public double CloseSubOpen { get; set; } 
        public RiskType RisqueType { get; set; } 
        public bool IsFutureCalculationMode { get; set; } = false;
    }
}
