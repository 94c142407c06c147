using RestClientBotty;
using System.ComponentModel;

namespace WellaVo.Model
{
    public class PairModel
    {
        /// <summary>
        /// Property initializers run first, so the values passed here replace every default below.
        /// </summary>
        public PairModel(string symbol, string description, bool enabled,
            double lots, bool allowUniqueActionType, ActionType actionTypeAllowed,
            int TpOpenPips, int SlOpenPips, bool tpAndslOpenSet)
        {
            Symbol = symbol;
            Description = description;
            Enabled = enabled;
            Lots = lots;
            AllowUniqueActionType = allowUniqueActionType;
            this.TpOpenPips = TpOpenPips;
            this.SlOpenPips = SlOpenPips;
            TpAndSlOpenSet = tpAndslOpenSet;
            ActionTypeAllowed = actionTypeAllowed;
        }

        /// <summary>
        /// Description and Symbol are fixed once the object is built.
        /// </summary>
        public string Description { get; private set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Lotage del par al crear la posición
        /// </summary>
        [DefaultValue(0.01d)]
        public double Lots { get; set; } = 0.01d;

        /// <summary>
        /// Simbolo del par Forex
        /// </summary>
        public string Symbol { get; private set; }

        /// <summary>
        /// Off unless set, whatever ActionTypeAllowed holds.
        /// </summary>
        public bool AllowUniqueActionType { get; set; } = false;

        /// <summary>
        /// Pips en los que se coloca el open TP
        /// </summary>
        [DefaultValue(100)]
        public int TpOpenPips { get; set; } = 100;   

        /// <summary>
        /// Setea el Tp y el Sl en la apertura de la posición
        /// </summary>
        public bool TpAndSlOpenSet { get; set; } = false;

        /// <summary>
        /// True when this is the pair of the two currencies, e.g. "EURUSD" for quote "USD" and
        /// base "EUR"; case is ignored.
        /// </summary>
        public bool IsPair(string symbolQuote, string symbolBase)
        {
            return string.Equals(Symbol, symbolBase + symbolQuote, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Pips en el que se coloca el open Sl
        /// </summary>
        [DefaultValue(50)]
        public int SlOpenPips { get; set; } = 50;       


        /// <summary>
        /// Buy is both the initializer and the declared default. Change both together.
        /// </summary>
        [DefaultValue(ActionType.Buy)]
        public ActionType ActionTypeAllowed { get; set; } = ActionType.Buy;


    }
}
