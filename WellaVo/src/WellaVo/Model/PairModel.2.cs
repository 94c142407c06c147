/*
 * Holds per-symbol trading settings: lot size, an enabled flag, an optional single allowed
 * ActionType, and open TP and SL distances in pips. Symbol and Description can only be set through
 * the constructor; the other settings stay writable afterwards.
 */
using RestClientBotty;
using System.Diagnostics;

namespace WellaVo.Model
{
    public class PairModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _enabled;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _symbol;

        /// <summary>
        /// These field initialisers match the DefaultValue attributes. The only constructor
        /// overwrites every one of them, so callers never see these values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _lots = 0.01;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _enableUniqueActionType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _tpOpenPips = 100;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _useTpAndSlOpen;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _slOpenPips = 50;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ActionType _actionTypeAllowed = ActionType.Buy;

        /// <summary>
        /// Every argument is stored as given, with no range checks, so zero or negative lots or
        /// pips pass through unchanged.
        /// </summary>
        public PairModel(string symbol, string description, bool enabled, double lots, bool allowUniqueActionType, ActionType actionTypeAllowed, int TpOpenPips, int SlOpenPips, bool tpAndslOpenSet)
        {
            Symbol = symbol;
            Description = description;
            Lots = lots;
            Enabled = enabled;
            AllowUniqueActionType = allowUniqueActionType;
            ActionTypeAllowed = actionTypeAllowed;
            // The this prefix is needed because the parameter has the same name as the property it
            // sets.
            this.TpOpenPips = TpOpenPips;
            this.SlOpenPips = SlOpenPips;
            TpAndSlOpenSet = tpAndslOpenSet;
        }

        public string Description
        {
            get => _description;
            private set => _description = value;
        }

        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        [System.ComponentModel.DefaultValue(0.01)]
        public double Lots
        {
            get => _lots;
            set => _lots = value;
        }

        public string Symbol
        {
            get => _symbol;
            private set => _symbol = value;
        }

        /// <summary>
        /// Backed by _enableUniqueActionType. The property and field names differ, so search for
        /// both when tracing this setting.
        /// </summary>
        public bool AllowUniqueActionType
        {
            get => _enableUniqueActionType;
            set => _enableUniqueActionType = value;
        }

        [System.ComponentModel.DefaultValue(100)]
        public int TpOpenPips
        {
            get => _tpOpenPips;
            set => _tpOpenPips = value;
        }

        /// <summary>
        /// Backed by _useTpAndSlOpen and set from the constructor's tpAndslOpenSet argument.
        /// </summary>
        public bool TpAndSlOpenSet
        {
            get => _useTpAndSlOpen;
            set => _useTpAndSlOpen = value;
        }

        [System.ComponentModel.DefaultValue(50)]
        public int SlOpenPips
        {
            get => _slOpenPips;
            set => _slOpenPips = value;
        }

        [System.ComponentModel.DefaultValue(ActionType.Buy)]
        public ActionType ActionTypeAllowed
        {
            get => _actionTypeAllowed;
            set => _actionTypeAllowed = value;
        }
    }
}
