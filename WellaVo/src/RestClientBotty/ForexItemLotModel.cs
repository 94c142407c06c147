using RestClientBotty.Enums;

namespace RestClientBotty
{
    /// <summary>
    /// This adds account, risk and symbol trading limits to a signal. The type holds values only
    /// and performs no calculation.
    /// </summary>
    public class ForexItemLotModel : ForexItemModel
    {
        /// <summary>
        /// The number of units of the underlying instrument in one lot.
        /// </summary>
        public double ContractSize { get; set; }

        /// <summary>
        /// The value in pips.
        /// </summary>
        public decimal Pips { get; set; }

        /// <summary>
        /// The amount of open money the trader is wishing to risk.
        /// </summary>
        public int RiskPercentage { get; set; }

        /// <summary>
        /// <value>
        /// The risk percentage double.
        /// </value>
        /// </summary>
        public double RiskPercentageDouble { get; set; }

        /// <summary>
        /// The account amount is the actual amount of cash available for open trading.
        /// </summary>
        public int AccountAmount { get; set; }

        /// <summary>
        /// The base currency against which the account is run.
        /// </summary>
        public string AccountCurrency { get; set; }

        /// <summary>
        /// The current value of the quote currency in the account home currency.
        /// </summary>
        public decimal QuoteHomeCurrencyValue { get; set; }

        /// <summary>
        /// These are decimal while the tick and lot limits are double, so combining them needs an
        /// explicit conversion.
        /// </summary>
        public decimal MicroLotResult { get; set; }

        public decimal MicroLotValueUSDResult { get; set; }

        /// <summary>
        /// Minimum Lot
        /// </summary>
        public double MinLot { get; set; }

        /// <summary>
        /// The size of a minimal price change in the symbol. E.g. 0.00001.
        /// </summary>
        public double TickSize { get; set; }

        /// <summary>
        /// Price value of one tick in deposit currency. E.g. TICK_VALUE = 1.14567, TICK_SIZE = 0.00001, symbol currency - EURUSD, deposit currency – USD. It means that if the price changes by 0.00001, then in the account currency the position profit/loss will change by 1.14567.
        /// </summary>
        public double TickValue { get; set; }

        /// <summary>
        /// Minimum permitted amount of a volume change step when deal making.
        /// </summary>
        public double LotStep { get; set; }

        /// <summary>
        /// Maximum permitted volume for an order.
        /// </summary>
        public double LotMax { get; set; }

        /// <summary>
        /// Result CloseLoss - OpenLoss
        /// </summary>
        public double CloseSubOpen { get; set; }

        public RiskType RisqueType { get; set; }

        /// <summary>
        /// This is false unless set.
        /// </summary>
        public bool IsFutureCalculationMode { get; set; }

        /// <summary>
        /// This is false unless set, so the minimum lot is not enforced by default.
        /// </summary>
        public bool EnforceMinimumLotSize { get; set; }
    }
}
