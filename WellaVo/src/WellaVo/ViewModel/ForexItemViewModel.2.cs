/*
 * Wraps a ForexItem and exposes read-only display values for one trade: a profit colour, rounded
 * profit and balance, entry, lots, stop loss, take-profit levels and close times. Take-profit
 * levels and close times that have no value show the localized "none" label from UIResources. A
 * missing trade date is replaced by the current time. GetForexitem returns the wrapped model so
 * callers can reach the trade behind a row.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using WellaVo.Model;

namespace WellaVo.ViewModel
{
    public class ForexItemViewModel : INotifyPropertyChanged
    {
        private readonly ForexItem _forexItem;

        public ForexItemViewModel(ForexItem forexItem)
        {
            _forexItem = forexItem;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ForexItem GetForexitem() => _forexItem;

        /// <summary>
        /// A profit of exactly zero shows yellow, above zero light green and below zero red; for
        /// example, -0.5 gives red.
        /// </summary>
        public Brush ProfitColor => _forexItem.Profit == 0 ? Brushes.Yellow : _forexItem.Profit > 0 ? Brushes.LightGreen : Brushes.Red;

        public string Action => _forexItem.ActionType.ToString();

        public string Channel => _forexItem.Description();

        /// <summary>
        /// Math.Round to four places rounds midpoints to even by default; for example, 1.23456
        /// becomes 1.2346.
        /// </summary>
        public double Profit => Math.Round(_forexItem.Profit, 4);

        public double Balance => Math.Round(_forexItem.Balance, 4);

        public decimal Entry => _forexItem.SymbolValue;

        public decimal Lots => _forexItem.LotsTP1;

        public decimal SL => _forexItem.StopLoss;

        public string Symbol => _forexItem.Symbol;

        /// <summary>
        /// Invariant culture keeps the number's format the same in every user locale. If HasTP1 is
        /// false, the none label is shown instead.
        /// </summary>
        public string TP1 => _forexItem.HasTP1 ? _forexItem.TP1.ToString(System.Globalization.CultureInfo.InvariantCulture) : Bot.Resources.UIResources.lblNone;

        public string TP2 => _forexItem.HasTP2 ? _forexItem.TP2.ToString(System.Globalization.CultureInfo.InvariantCulture) : Bot.Resources.UIResources.lblNone;

        public string TP3 => _forexItem.HasTP3 ? _forexItem.TP3.ToString(System.Globalization.CultureInfo.InvariantCulture) : Bot.Resources.UIResources.lblNone;

        /// <summary>
        /// DateTime.Now is read again on each get, so a trade without a date can show a different
        /// time on each refresh.
        /// </summary>
        public DateTime TradeDate => _forexItem.TradeDate ?? DateTime.Now;

        /// <summary>
        /// Uses plain ToString, which follows the current culture, unlike the invariant formatting
        /// of the take-profit values.
        /// </summary>
        public string CloseTimeTP1 => _forexItem.CloseTimeTP1?.ToString() ?? Bot.Resources.UIResources.lblNone;

        public string CloseTimeTP2 => _forexItem.CloseTimeTP2?.ToString() ?? Bot.Resources.UIResources.lblNone;

        public string CloseTimeTP3 => _forexItem.CloseTimeTP3?.ToString() ?? Bot.Resources.UIResources.lblNone;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
