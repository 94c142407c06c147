/*
 * Adapts one PairModel for data binding: each property reads or writes straight through to the
 * wrapped model, and every setter raises PropertyChanged with its own name. Numeric fields are
 * exposed as strings and parsed with the invariant culture, and a few read-only flags come from
 * the global SettingsManager options rather than the model.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WellaVo.Model;
using WellaVo.Settings;
using RestClientBotty;

#nullable disable

namespace WellaVo.ViewModel
{
    public class PairModelViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The model is shared, not copied: other holders of the same PairModel see these writes,
        /// but changes they make raise no notification here.
        /// </summary>
        private readonly PairModel _model;

        public PairModelViewModel(PairModel model)
        {
            _model = model;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool AllowUniqueActionType
        {
            get => _model.AllowUniqueActionType;
            set
            {
                _model.AllowUniqueActionType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Settings-backed flags never raise PropertyChanged, so a bound view only sees a changed
        /// option when it re-reads the property.
        /// </summary>
        public bool IsTPOpenEnabled { get => SettingsManager.Options.TakeTpOpen; }
        public bool IsSLOpenEnabled { get => SettingsManager.Options.TakeSLOpen; }

        public string Description
        {
            get => _model.Description;
        }

        public bool Enabled
        {
            get => _model.Enabled;
            set
            {
                _model.Enabled = value;
                OnPropertyChanged();
            }
        }

        public double GetLots
        {
            get => _model.Lots;
        }

        public int GetSlOpen
        {
            get => _model.SlOpenPips;
        }

        public int GetTpOpen
        {
            get => _model.TpOpenPips;
        }

        public bool IsOn
        {
            // Any ActionType other than ON reads as false.
            get => _model.ActionTypeAllowed == ActionType.ON;
            set
            {
                // Setting false always stores OFF, even if the model held some other ActionType
                // value.
                _model.ActionTypeAllowed = value ? ActionType.ON : ActionType.OFF;
                OnPropertyChanged();
            }
        }

        public bool IsRiskPerPairEnabled { get => SettingsManager.Options.TradeRisk == TradeRisk.RISK_PER_PAIR; }

        public string Lots
        {
            // Invariant culture keeps the decimal point as '.', so 0.5 shows as "0.5" whatever the
            // user's locale.
            get => _model.Lots.ToString(System.Globalization.CultureInfo.InvariantCulture);
            set
            {
                bool result = double.TryParse(value,
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out double double_result);
                // On a failed parse the model keeps its old value, yet the notification below
                // still fires, so the binding re-reads and shows the stored number again.
                if (result)
                {
                    _model.Lots = double_result;
                }
                OnPropertyChanged();
            }
        }

        public string SLOpen
        {
            get => _model.SlOpenPips.ToString(System.Globalization.CultureInfo.InvariantCulture);
            set
            {
                // Float style lets "20.0" parse as 20, but "20.5" does not fit an int, so it fails
                // and the pips stay as they were.
                bool result = int.TryParse(value,
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out int int_result);
                if (result)
                {
                    _model.SlOpenPips = int_result;
                }
                OnPropertyChanged();
            }
        }

        public string Symbol
        {
            get => _model.Symbol;
        }

        public string TPOpen
        {
            get => _model.TpOpenPips.ToString(System.Globalization.CultureInfo.InvariantCulture);
            set
            {
                // Parses the same way as SLOpen.
                bool result = int.TryParse(value,
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out int int_result);
                if (result)
                {
                    _model.TpOpenPips = int_result;
                }
                OnPropertyChanged();
            }
        }

        public bool TpSlOpenSet
        {
            get => _model.TpAndSlOpenSet;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
