using WellaVo.Model;
using WellaVo.Settings;
using RestClientBotty;
using System;
using System.ComponentModel;
using System.Globalization;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// Model
    /// </summary>
    public class PairModelViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Editable wrapper over per-pair settings. Setters write straight into the model, so an
        /// edit takes effect without any separate commit step in this class.
        /// </summary>
        private readonly PairModel _item;

        public PairModelViewModel(PairModel model)
        {
            _item = model;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Allow Unique
        /// </summary>
        public bool AllowUniqueActionType
        {
            get
            {
                return _item.AllowUniqueActionType;
            }
            set
            {
                _item.AllowUniqueActionType = value;
                OnPropertyChanged("AllowUniqueActionType");
            }
        }

        /// <summary>
        /// Is TP on Open Enabled
        /// </summary>
        public bool IsTPOpenEnabled
        {
            get
            {
                // This value comes from the global options, not from the pair. Changing those
                // options raises no notification from this class.
                return SettingsManager.Options.TakeTpOpen;
            }
        }

        /// <summary>
        /// Is SL on Open Enabled
        /// </summary>
        public bool IsSLOpenEnabled
        {
            get
            {
                return SettingsManager.Options.TakeSLOpen;
            }
        }

        /// <summary>
        /// Description of Symbol
        /// </summary>
        public string Description
        {
            get
            {
                return _item.Description;
            }
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _item.Enabled;
            }
            set
            {
                _item.Enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Not Binding - Lots
        /// </summary>
        public double GetLots
        {
            get
            {
                return _item.Lots;
            }
        }

        /// <summary>
        /// Not Binding - SL
        /// </summary>
        public int GetSlOpen
        {
            get
            {
                return _item.SlOpenPips;
            }
        }

        /// <summary>
        /// Not Binding - TP
        /// </summary>
        public int GetTpOpen
        {
            get
            {
                return _item.TpOpenPips;
            }
        }

        /// <summary>
        /// Action
        /// </summary>
        public bool IsOn
        {
            get
            {
                // Checked means Sell and unchecked means Buy. Any other allowed action type reads
                // as unchecked and becomes Buy on the next set.
                return _item.ActionTypeAllowed == ActionType.Sell;
            }
            set
            {
                _item.ActionTypeAllowed = value ? ActionType.Sell : ActionType.Buy;
                OnPropertyChanged("IsOn");
            }
        }

        /// <summary>
        /// Is Risk Per Trade enabled
        /// </summary>
        public bool IsRiskPerPairEnabled
        {
            get
            {
                // True only for this single TradeRisk value.
                return (int)SettingsManager.Options.TradeRisk == 17;
            }
        }

        /// <summary>
        /// Lots
        /// </summary>
        public string Lots
        {
            get
            {
                return _item.Lots.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                double result;
                // The dot is the only decimal separator accepted, and a comma fails the parse
                // rather than count as a group separator. Text that fails to parse leaves the
                // stored lots unchanged.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    _item.Lots = result;
                }
                // The notification fires even after a failed parse, so the view rereads and shows
                // the last stored value instead of the rejected text.
                OnPropertyChanged("Lots");
            }
        }

        /// <summary>
        /// SL on
        /// </summary>
        public string SLOpen
        {
            get
            {
                return _item.SlOpenPips.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                int result;
                // Pips must be whole numbers. Input like 10.5 or a value beyond the int range
                // fails and keeps the previous pips.
                if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                {
                    _item.SlOpenPips = result;
                }
                OnPropertyChanged("SLOpen");
            }
        }

        /// <summary>
        /// Symbols
        /// </summary>
        public string Symbol
        {
            get
            {
                return _item.Symbol;
            }
        }

        /// <summary>
        /// TP On
        /// </summary>
        public string TPOpen
        {
            get
            {
                return _item.TpOpenPips.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                int result;
                if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                {
                    _item.TpOpenPips = result;
                }
                OnPropertyChanged("TPOpen");
            }
        }

        /// <summary>
        /// Is SL-TP set
        /// </summary>
        public bool TpSlOpenSet
        {
            get
            {
                return _item.TpAndSlOpenSet;
            }
        }

        /// <summary>
        /// Notifies the View of a property change. The View will handle the actual change.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if ((PropertyChanged == null ? 1 : 0) == 0)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
