/*
 * Wraps a forex trade model for display through read-only properties that read the model live on
 * every get. Profit sets a three-way color, and profit and balance are rounded to four decimals.
 * Take-profit levels and their close times show as text, or as the lblNone resource when unset. A
 * missing trade date falls back to the current time, and GetForexitem hands the wrapped model back
 * to callers.
 */
using WellaVo.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// Model Forex
    /// </summary>
    public class ForexItemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Every getter reads this model on demand, so the shown values follow the model's current
        /// state.
        /// </summary>
        private readonly ForexItem _forexItem;

        public ForexItemViewModel(ForexItem forexItem)
        {
            _forexItem = forexItem;
        }

        /// <summary>
        /// Returns the Model
        /// </summary>
        public ForexItem GetForexitem()
        {
            return _forexItem;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Brush ProfitColor
        {
            get
            {
                // The color is chosen from the unrounded profit. For example, 0.00001 is above
                // zero and shows light green, although the Profit property rounds it to 0.
                if (_forexItem.Profit == 0)
                {
                    return Brushes.Yellow;
                }
                if (_forexItem.Profit > 0)
                {
                    return Brushes.LightGreen;
                }
                return Brushes.Red;
            }
        }

        public string Action
        {
            get
            {
                return _forexItem.ActionType.ToString();
            }
        }

        public string Channel
        {
            get
            {
                return _forexItem.Description();
            }
        }

        public double Profit
        {
            get
            {
                // Rounds to four decimal places with Math.Round's default midpoint-to-even rule.
                return Math.Round(_forexItem.Profit, 4);
            }
        }

        public double Balance
        {
            get
            {
                return Math.Round(_forexItem.Balance, 4);
            }
        }


        public decimal Entry
        {
            get
            {
                // Entry shows the model's SymbolValue, and Lots just below shows only LotsTP1.
                return _forexItem.SymbolValue;
            }
        }

        public decimal Lots
        {
            get
            {
                return _forexItem.LotsTP1;
            }
        }

        public decimal SL
        {
            get
            {
                return _forexItem.StopLoss;
            }
        }

        public string Symbol
        {
            get
            {
                return _forexItem.Symbol;
            }
        }

        public string TP1
        {
            get
            {
                // A level is shown only when its Has flag is set. Invariant culture keeps the dot
                // as decimal separator in every locale, so 1.2345 never shows as 1,2345.
                if ((_forexItem.HasTP1 ? 1 : 0) == 0)
                {
                    return Bot.Resources.UIResources.lblNone;
                }
                return _forexItem.TP1.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string TP2
        {
            get
            {
                // Follows the same rule as TP1, using HasTP2 and TP2.
                if ((_forexItem.HasTP2 ? 1 : 0) == 0)
                {
                    return Bot.Resources.UIResources.lblNone;
                }
                return _forexItem.TP2.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string TP3
        {
            get
            {
                // Follows the same rule as TP1, using HasTP3 and TP3.
                if ((_forexItem.HasTP3 ? 1 : 0) == 0)
                {
                    return Bot.Resources.UIResources.lblNone;
                }
                return _forexItem.TP3.ToString(CultureInfo.InvariantCulture);
            }
        }

        public DateTime TradeDate
        {
            get
            {
                DateTime? tradeDate = _forexItem.TradeDate;
                // DateTime.Now is read on every get, even when a trade date exists.
                DateTime b = DateTime.Now;
                // With no trade date, the returned value is the current time, so it changes from
                // one read to the next.
                if ((tradeDate.HasValue ? 1 : 0) == 0)
                {
                    return b;
                }
                return tradeDate.GetValueOrDefault();
            }
        }

        public string CloseTimeTP1
        {
            get
            {
                DateTime? b = _forexItem.CloseTimeTP1;
                // The close time is formatted with ToString() in the current culture, unlike the
                // invariant TP values. A null time leaves text null, which selects lblNone below.
                string text = (b.HasValue ? 1 : 0) != 0 ? b.GetValueOrDefault().ToString() : null;
                if ((text == null ? 1 : 0) == 0)
                {
                    return text;
                }
                return Bot.Resources.UIResources.lblNone;
            }
        }

        public string CloseTimeTP2
        {
            get
            {
                DateTime? b = _forexItem.CloseTimeTP2;
                string text = (b.HasValue ? 1 : 0) != 0 ? b.GetValueOrDefault().ToString() : null;
                if ((text == null ? 1 : 0) == 0)
                {
                    return text;
                }
                return Bot.Resources.UIResources.lblNone;
            }
        }

        public string CloseTimeTP3
        {
            get
            {
                DateTime? b = _forexItem.CloseTimeTP3;
                string text = (b.HasValue ? 1 : 0) != 0 ? b.GetValueOrDefault().ToString() : null;
                if ((text == null ? 1 : 0) == 0)
                {
                    return text;
                }
                return Bot.Resources.UIResources.lblNone;
            }
        }

        /// <summary>
        /// Notifies the View of a property change. The View will handle the actual change.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Raises the event only when at least one handler is attached.
            if ((PropertyChanged == null ? 1 : 0) == 0)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
