using System;
using System.Linq;
using System.Threading.Tasks;
using Bot.Resources;
using MetatraderApi;
using RestClientBotty;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;

namespace WellaVo.Managers
{
    /// <summary>
    /// Where a new stop loss is taken from when a trade is secured.
    /// </summary>
    public enum SLType
    {
        NewSL,
        FromTP1,
        AtEntryPrice,
        AtProfitTarget1
    }

    /// <summary>
    /// Price, pip and lot arithmetic of a signal and the trade rules built on it. Pips are counted
    /// in the symbol's points, so a symbol quoted with a fractional pip (ShouldAjustPips) counts
    /// ten per pip.
    /// </summary>
    public static class MoneyManager
    {
        private static readonly string[] Currencies = { "USD", "EUR", "GBP", "JPY", "CHF", "CAD", "AUD", "NZD" };

        /// <summary>
        /// Digits of the symbol's price: from the terminal when it knows the symbol, otherwise the usual form
        /// (JPY pairs 3, other currency pairs 5, anything else 2).
        /// </summary>
        private static int GetDigits(string symbol)
        {
            if (MetatraderApi.MetaTraderManager.IsConnected && MetatraderApi.MetaTraderManager.GetDigitCount(symbol) is var digits and >= 0)
                return (int)digits;
            var letters = new string((symbol ?? string.Empty).ToUpperInvariant().Where(char.IsLetter).ToArray());
            if (letters.Length < 6 || !Currencies.Contains(letters.Substring(0, 3)) || !Currencies.Contains(letters.Substring(3, 3)))
                return 2;
            return letters.Substring(3, 3) == "JPY" ? 3 : 5;
        }

        private static decimal GetPoint(string symbol) => 1m / (decimal)Math.Pow(10, GetDigits(symbol));

        public static bool ShouldAjustPips(string symbol)
        {
            var digits = GetDigits(symbol);
            return digits == 3 || digits == 5;
        }

        public static bool IsSyntheticAndTreeDigit(ForexItem item)
        {
            return SymbolsManager.IsSyntheticIndice(item.Symbol) && item.LotStep > 0 && item.LotStep < 0.01;
        }

        /// <summary>
        /// Distance from price2 to price1 in points, positive in the trade's profit direction.
        /// </summary>
        public static decimal GetPips(string symbol, decimal price1, decimal price2, ActionType actionType)
        {
            var distance = actionType.IsBuyAction() ? price1 - price2 : price2 - price1;
            return distance / GetPoint(symbol);
        }

        /// <summary>
        /// The price the given points away from price in the profit direction.
        /// </summary>
        public static decimal GetTpWithPipsValue(decimal price, string symbol, int pips, ActionType actionType, bool round = true)
        {
            var value = price + (actionType.IsBuyAction() ? 1 : -1) * pips * GetPoint(symbol);
            return round ? Math.Round(value, GetDigits(symbol)) : value;
        }

        /// <summary>
        /// The price the given points away from price in the loss direction.
        /// </summary>
        public static decimal GetNewSlWithPipsUnder(decimal price, string symbol, int pips, ActionType actionType)
        {
            return GetTpWithPipsValue(price, symbol, -pips, actionType);
        }

        /// <summary>
        /// Moves a stop loss the given points in the profit direction.
        /// </summary>
        public static decimal TrailingStopSL(decimal stopLoss, string symbol, int pips, ActionType actionType)
        {
            return GetTpWithPipsValue(stopLoss, symbol, pips, actionType);
        }

        /// <summary>
        /// Once TP1 is won, the other orders are secured at their entry price.
        /// </summary>
        public static decimal GetNewSlFromTP1Win(ForexItem item, IMetatraderOrder order)
        {
            return GetNewSlFromTP(item, SLType.AtEntryPrice, order);
        }

        public static decimal GetNewSlFromTP(ForexItem item, SLType type, IMetatraderOrder order)
        {
            var value = type switch
            {
                SLType.AtEntryPrice => (decimal)order.OpenPrice,
                SLType.FromTP1 or SLType.AtProfitTarget1 => item.TP1,
                _ => item.StopLoss
            };
            return Math.Round(value, GetDigits(item.Symbol));
        }

        /// <summary>
        /// A new stop loss is sent only when it differs from the order's and lies on the profit
        /// side of it; an order without stop loss takes any.
        /// </summary>
        public static bool UniqueBreakevenAllowModification(ForexItem item, double openPrice, double newStopLoss, double currentStopLoss)
        {
            if (newStopLoss <= 0 || newStopLoss == currentStopLoss) return false;
            if (currentStopLoss == 0) return true;
            return item.ActionType.IsBuyAction() ? newStopLoss > currentStopLoss : newStopLoss < currentStopLoss;
        }

        /// <summary>
        /// Rounds down to a whole number of lot steps; without a lot step the lots stay as given.
        /// </summary>
        public static decimal AjustWithLotStep(decimal lots, decimal lotStep)
        {
            if (lotStep <= 0) return lots;
            return Math.Floor(lots / lotStep) * lotStep;
        }

        /// <summary>
        /// Splits the lots evenly over the TPs that are sent and present in the signal; a TP left
        /// out gets 0.
        /// </summary>
        public static void GetLotsDividedByTP(ForexItem item, double lots, out decimal lotsTP1, out decimal lotsTP2, out decimal lotsTP3)
        {
            var options = SettingsManager.Options;
            bool tp1 = options.SendTP1 && item.TP1IsAvailable();
            bool tp2 = options.SendTP2 && item.TP2IsAvailable();
            bool tp3 = options.SendTP3 && item.TP3IsAvailable();
            int count = (tp1 ? 1 : 0) + (tp2 ? 1 : 0) + (tp3 ? 1 : 0);
            decimal share = count == 0 ? 0 : Math.Round((decimal)lots / count, IsSyntheticAndTreeDigit(item) ? 3 : 2);
            lotsTP1 = tp1 ? share : 0;
            lotsTP2 = tp2 ? share : 0;
            lotsTP3 = tp3 ? share : 0;
        }

        /// <summary>
        /// Rounds the signal's prices to the symbol's digits.
        /// </summary>
        public static void AjustDecimals(ForexItem item)
        {
            var digits = GetDigits(item.Symbol);
            item.SymbolValue = Math.Round(item.SymbolValue, digits);
            item.StopLoss = Math.Round(item.StopLoss, digits);
            item.TP1 = Math.Round(item.TP1, digits);
            item.TP2 = Math.Round(item.TP2, digits);
            item.TP3 = Math.Round(item.TP3, digits);
        }

        /// <summary>
        /// A signal with an entry range ("2000 - 2005") takes the left, middle or right price of it
        /// as entry, after Options.PriceRangeSelection.
        /// </summary>
        public static void SetPriceRange(ForexItem item, ForexItemModel model)
        {
            if (!model.PriceRanged) return;
            item.SymbolValue = SettingsManager.Options.PriceRangeSelection switch
            {
                PriceRangeSelection.RightPrice => model.PriceRangeRightValue,
                PriceRangeSelection.MiddlePrice => (model.PriceRangeLeftValue + model.PriceRangeRightValue) / 2,
                _ => model.PriceRangeLeftValue
            };
        }

        /// <summary>
        /// Drops the TPs the signal leaves open; false when no TP with a price is left.
        /// </summary>
        public static bool TryRemoveTpOpen(ForexItem item, bool tpNotFound)
        {
            if (item.IsTP1Open) { item.TP1 = 0; item.IsTP1Open = false; }
            if (item.IsTP2Open) { item.TP2 = 0; item.IsTP2Open = false; }
            if (item.IsTP3Open) { item.TP3 = 0; item.IsTP3Open = false; }
            return !tpNotFound && (item.TP1 != 0 || item.TP2 != 0 || item.TP3 != 0);
        }

        /// <summary>
        /// With AdaptTradeInPips, an SL or TP written as a distance in pips (a number far below the
        /// entry price) becomes the price that distance away; true when one was changed.
        /// </summary>
        public static bool SetAdaptTradeInPips(ForexItem item)
        {
            if (!SettingsManager.Options.AdaptTradeInPips || item.SymbolValue <= 0) return false;
            bool changed = false;
            int factor = ShouldAjustPips(item.Symbol) ? 10 : 1;
            decimal Adapt(decimal value, bool isStopLoss)
            {
                if (value <= 0 || value >= item.SymbolValue / 2) return value;
                changed = true;
                int points = (int)(value * factor);
                return isStopLoss ? GetNewSlWithPipsUnder(item.SymbolValue, item.Symbol, points, item.ActionType)
                                  : GetTpWithPipsValue(item.SymbolValue, item.Symbol, points, item.ActionType);
            }
            item.StopLoss = Adapt(item.StopLoss, true);
            item.TP1 = Adapt(item.TP1, false);
            item.TP2 = Adapt(item.TP2, false);
            item.TP3 = Adapt(item.TP3, false);
            return changed;
        }

        /// <summary>
        /// With AdaptBrokerSpread, the stop loss is moved away from the entry by the broker's
        /// spread; true with a message when it was moved.
        /// </summary>
        public static bool SetBrokerSpread(ForexItem item, out string message)
        {
            message = string.Empty;
            if (!SettingsManager.Options.AdaptBrokerSpread || item.StopLoss == 0 || !MetatraderApi.MetaTraderManager.IsConnected) return false;
            int spread = (int)MetatraderApi.MetaTraderManager.GetBrokerSpread(item.SymbolOrAlias);
            if (spread <= 0) return false;
            decimal oldStopLoss = item.StopLoss;
            item.StopLoss = GetNewSlWithPipsUnder(item.StopLoss, item.Symbol, spread, item.ActionType);
            message = $"{UIResources.lblBrokerSpreadApplied} {spread}: SL {oldStopLoss} => {item.StopLoss}";
            return true;
        }

        /// <summary>
        /// TP/SL-on-open rules: a TP or SL that the signal leaves open or lacks is placed at the
        /// channel's pips from the entry (the pair's own pips when it has them set).
        /// </summary>
        public static void SetTradeOpen(ForexItem item, TelegramChat pAuthorTelegram, bool forexTPNotFound, bool forexSLNotFound)
        {
            var pair = SettingsManager.Options.PairModelList.FirstOrDefault(a => a.Symbol == item.Symbol && a.TpAndSlOpenSet);
            int factor = ShouldAjustPips(item.Symbol) ? 10 : 1;
            int slPips = pair?.SlOpenPips ?? pAuthorTelegram?.SLPips ?? SettingsManager.Options.SlOpenPips;
            int tp1Pips = pair?.TpOpenPips ?? pAuthorTelegram?.TP1Pips ?? SettingsManager.Options.TpOpenPips;
            if (item.IsSLOpen || forexSLNotFound || item.StopLoss == 0)
                item.StopLoss = GetNewSlWithPipsUnder(item.SymbolValue, item.Symbol, slPips * factor, item.ActionType);
            if (item.IsTP1Open || (forexTPNotFound && item.TP1 == 0))
                item.TP1 = GetTpWithPipsValue(item.SymbolValue, item.Symbol, tp1Pips * factor, item.ActionType);
            if (item.IsTP2Open)
                item.TP2 = GetTpWithPipsValue(item.SymbolValue, item.Symbol, (pair?.TpOpenPips ?? pAuthorTelegram?.TP2Pips ?? tp1Pips) * factor, item.ActionType);
            if (item.IsTP3Open)
                item.TP3 = GetTpWithPipsValue(item.SymbolValue, item.Symbol, (pair?.TpOpenPips ?? pAuthorTelegram?.TP3Pips ?? tp1Pips) * factor, item.ActionType);
        }

        /// <summary>
        /// Orders the TPs given so that TP1 is the nearest to the entry and TP3 the farthest.
        /// </summary>
        public static void SetTpOrder(ForexItem item)
        {
            bool buy = item.ActionType.IsBuyAction();
            var tps = new[] { item.TP1, item.TP2, item.TP3 }.Where(tp => tp != 0).OrderBy(tp => buy ? tp : -tp).ToArray();
            if (tps.Length < 2) return;
            item.TP1 = tps[0];
            item.TP2 = tps.Length > 1 ? tps[1] : 0;
            item.TP3 = tps.Length > 2 ? tps[2] : 0;
        }

        /// <summary>
        /// With ReversePriceAction, the trade is taken the other way: buy and sell swap, and the
        /// stop loss becomes the target while TP1 becomes the stop loss.
        /// </summary>
        public static void SetReverseActionPrice(ForexItem item)
        {
            if (!SettingsManager.Options.ReversePriceAction || item.StopLoss == 0 || item.TP1 == 0) return;
            item.ActionType = item.ActionType switch
            {
                ActionType.Buy => ActionType.Sell,
                ActionType.Sell => ActionType.Buy,
                ActionType.BuyLimit => ActionType.SellStop,
                ActionType.SellStop => ActionType.BuyLimit,
                ActionType.SellLimit => ActionType.BuyStop,
                _ => ActionType.SellLimit
            };
            decimal stopLoss = item.StopLoss;
            item.StopLoss = item.TP1;
            item.TP1 = stopLoss;
            item.TP2 = item.TP2 != 0 ? stopLoss : 0;
            item.TP3 = item.TP3 != 0 ? stopLoss : 0;
        }

        /// <summary>
        /// With UseSmartLaunch, TP2 and TP3 keep the entry and stop loss they were launched with;
        /// true when set.
        /// </summary>
        public static bool SetSmartLaunch(ForexItem item)
        {
            if (!SettingsManager.Options.UseSmartLaunch) return false;
            item.StopLossSmartLaunchTP2 = item.StopLossSmartLaunchTP3 = item.StopLoss;
            item.SymbolValueSmartLaunchTP2 = item.SymbolValueSmartLaunchTP3 = item.SymbolValue;
            return true;
        }

        /// <summary>
        /// With UseSmartRiskyTrade, a message holding one of the backend's risky-trade words is a
        /// risky trade.
        /// </summary>
        public static bool IsSmartRiskyTrade(string message)
        {
            if (!SettingsManager.Options.UseSmartRiskyTrade) return false;
            var lower = (message ?? string.Empty).ToLowerInvariant();
            return Const.GetSpecificConst(ConstType.RiskyTrade).Any(word => !string.IsNullOrEmpty(word) && lower.Contains(word.ToLowerInvariant()));
        }

        /// <summary>
        /// The stop loss must lie on the loss side and every TP on the profit side of the entry.
        /// </summary>
        public static bool ValidateTrade(ForexItem item, out string error)
        {
            error = string.Empty;
            if (item.StopLoss != 0 && GetPips(item.Symbol, item.SymbolValue, item.StopLoss, item.ActionType) <= 0)
                error = $"SL {item.StopLoss} / {item.SymbolValue}";
            foreach (var tp in new[] { item.TP1, item.TP2, item.TP3 }.Where(tp => tp != 0))
            {
                if (GetPips(item.Symbol, tp, item.SymbolValue, item.ActionType) <= 0)
                    error += (error.Length > 0 ? "\n" : string.Empty) + $"TP {tp} / {item.SymbolValue}";
            }
            return error.Length == 0;
        }

        /// <summary>
        /// A pending order whose entry is on the wrong side of the live price (a limit beyond it, a
        /// stop short of it) becomes a market order; the result is false with the reason then.
        /// </summary>
        public static async Task<(bool, string)> CorrectPendingOrder(ForexItem item)
        {
            if (!item.ActionType.IsOderAction() || !MetatraderApi.MetaTraderManager.IsConnected) return (true, string.Empty);
            decimal live = (decimal)await Task.Run(() => MetatraderApi.MetaTraderManager.GetSymbolValue(item.SymbolOrAlias, item.ActionType.ActionTypeToACTION_TYPE()));
            if (live == 0) return (true, string.Empty);
            bool buy = item.ActionType.IsBuyAction();
            bool isLimit = item.ActionType is ActionType.BuyLimit or ActionType.SellLimit;
            bool entryBelow = item.SymbolValue < live;
            bool valid = isLimit ? entryBelow == buy : entryBelow != buy;
            if (valid) return (true, string.Empty);
            item.ActionType = buy ? ActionType.Buy : ActionType.Sell;
            return (false, $"{item.SymbolValue} / {live}");
        }

        /// <summary>
        /// With UseMartingaleStrategy, the lots grow by the multiplicator for each entry already
        /// counted on the symbol, up to the maximum number of entries; the text says what was done.
        /// </summary>
        public static string ApplyMartigalStrategy(ForexItem item)
        {
            var options = SettingsManager.Options;
            if (!options.UseMartingaleStrategy || !SettingsManager.Historical.MartingaleSymbolEntriesCount.TryGetValue(item.Symbol, out int entries) || entries <= 0)
                return string.Empty;
            entries = Math.Min(entries, options.SelectedMaximumMartingaleEntries);
            decimal factor = (decimal)Math.Pow(options.SelectedMartingaleMultiplicator, entries);
            item.LotsTP1 = AjustWithLotStep(item.LotsTP1 * factor, (decimal)item.LotStep);
            item.LotsTP2 = AjustWithLotStep(item.LotsTP2 * factor, (decimal)item.LotStep);
            item.LotsTP3 = AjustWithLotStep(item.LotsTP3 * factor, (decimal)item.LotStep);
            item.MartingaleEnabled = true;
            return $"x{factor:0.##} ({entries})";
        }

        /// <summary>
        /// Gain or loss of the current target period in percent of its start balance.
        /// </summary>
        public static double GetCurrentTargetPercentage()
        {
            var options = SettingsManager.Options;
            if (options.StartTargetBalance <= 0) return 0;
            double balance = MetatraderApi.MetaTraderManager.IsConnected ? MetatraderApi.MetaTraderManager.GetAccountBalance() : options.AccountAmount;
            return Math.Round((balance - options.StartTargetBalance) / options.StartTargetBalance * 100, 2);
        }

        /// <summary>
        /// With UseStopTradingWithTarget, trading stops once the period's gain reaches
        /// TargetWinPercentage or its loss TargetLoosePercentage; AlertClosingTrades tells the loss
        /// case.
        /// </summary>
        public static (bool CanTrade, bool AlertClosingTrades, string line) CanTradeWithTarget()
        {
            var options = SettingsManager.Options;
            if (!options.UseStopTradingWithTarget) return (true, false, string.Empty);
            double percentage = GetCurrentTargetPercentage();
            if (percentage >= options.TargetWinPercentage) return (false, false, $"{percentage}% >= {options.TargetWinPercentage}%");
            if (percentage <= -options.TargetLoosePercentage) return (false, true, $"{percentage}% <= -{options.TargetLoosePercentage}%");
            return (true, false, string.Empty);
        }
    }
}
