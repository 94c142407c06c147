/*
 * Decides whether a trade signal may go ahead by checking trend strength and direction on a chosen
 * MetaTrader timeframe. CheckAsync reads the current options, gets a Snapshot from ComputeAsync,
 * and applies the ADX/DI and MACD rules for the signal's buy or sell direction. ComputeAsync takes
 * broker time and works out the current bar slot. It returns a cached Snapshot when that one is
 * still fresh; otherwise it downloads bar history with a 15-second timeout, keeps only closed bars
 * and calls Compute. Compute derives the DI, ADX and MACD series with the exponential Smooth
 * helper, and ComputeAsync stores the result in a lock-guarded static cache.
 */
using WellaVo.Model;
using WellaVo.Settings;
using MetatraderApi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace WellaVo.Managers
{
    /// <summary>
    /// Trend filtering computation for otherwise valid signals.
    /// </summary>
    public static class TrendFilterManager
    {
        /// <summary>
        /// Indicator values computed by a trend-filter run.
        /// </summary>
        public sealed class Snapshot
        {
            /// <summary>
            /// Time of the latest completed bar.
            /// </summary>
            public DateTime BarTime { get; init; }

            /// <summary>
            /// ADX value for the completed bar.
            /// </summary>
            public double Adx { get; init; }

            /// <summary>
            /// +DI value for the completed bar.
            /// </summary>
            public double PlusDi { get; init; }

            /// <summary>
            /// -DI value for the completed bar.
            /// </summary>
            public double MinusDi { get; init; }

            /// <summary>
            /// MACD value for the completed bar.
            /// </summary>
            public double MacdMain { get; init; }

            /// <summary>
            /// MACD signal value for the completed bar.
            /// </summary>
            public double MacdSignal { get; init; }

            /// <summary>
            /// MACD histogram in the previous bar.
            /// </summary>
            public double HistPrev { get; init; }

            /// <summary>
            /// Unlike the init-only values, this is settable so ComputeAsync can stamp the slot
            /// after Compute returns; a cache hit on a matching slot avoids recomputing even when
            /// the latest bar is older than expected.
            /// </summary>
            private DateTime _checkedSlot;

            /// <summary>
            /// Current completed-bar slot the snapshot was computed for.
            /// </summary>
            public DateTime CheckedSlot { get => _checkedSlot; set => _checkedSlot = value; }
        }

        /// <summary>
        /// Guards each read and write of _cache made in ComputeAsync.
        /// </summary>
        private static readonly object _cacheLock = new();

        /// <summary>
        /// Keyed by symbol, normalized timeframe, ADX period, the three MACD periods and the MACD
        /// type, joined with '|', so any change to these settings misses the cache; entries are
        /// only added or replaced in this class.
        /// </summary>
        private static readonly Dictionary<string, Snapshot> _cache = new();

        /// <summary>
        /// Create human-readable timeframe labels.
        /// </summary>
        /// <param name="minutes">Timeframe in minutes.</param>
        /// <returns>Readable timeframe name.</returns>
        public static string TimeframeName(int minutes)
        {
            // Any value not listed, including 60, yields H1, which matches the fallback to 60
            // minutes in ComputeAsync.
            return minutes switch
            {
                15 => "M15",
                30 => "M30",
                240 => "H4",
                1440 => "D1",
                _ => "H1",
            };
        }

        /// <summary>
        /// Check whether an incoming trade signal is allowed by the trend filter.
        /// </summary>
        /// <param name="item">Trade signal, which can be a forex, pending, closure or modification item.</param>
        /// <returns>Filter outcome and status message.</returns>
        public static async Task<(TrendFilterOutcome Outcome, string Message)> CheckAsync(ForexItem item)
        {
            var options = SettingsManager.Options;
            var symbol = item.SymbolOrAlias;
            var isBuy = MetaTraderManager.IsBuyAction(item.ActionType);
            var timeframeName = TrendFilterManager.TimeframeName(options.TrendFilterTimeframe);
            var snapshot = await ComputeAsync(symbol, options);
            if (snapshot is null)
            {
                // With no usable data, the setting chooses between reporting Unavailable and
                // letting the signal through as Passed.
                return options.TrendFilterSkipIfNoData
                    ? ((TrendFilterOutcome.Unavailable, string.Format(Bot.Resources.UIResources.lblTrendFilterUnavailable, timeframeName, symbol)))
                    : ((TrendFilterOutcome.Passed, string.Format(Bot.Resources.UIResources.lblTrendFilterNoDataCopied, timeframeName, symbol)));
            }

            // When both flags are false, the ADX and MACD conditions must both hold; when one mode
            // flag is set, the other indicator's condition counts as met.
            var adxMode = options.TrendFilterMode == (int)WellaVo.TrendFilterMode.ADXOnly;
            var macdMode = options.TrendFilterMode == (int)WellaVo.TrendFilterMode.MACDOnly;
            // Multiplying by +1 or -1 lets one comparison test for a value above zero on buys and
            // below zero on sells.
            var directionSign = isBuy ? 1.0 : -1.0;

            // && binds tighter than ||, so MACD-only mode makes this true. Otherwise ADX must
            // exceed the level and, if required, +DI must lead -DI for buys or trail it for sells.
            // Example: +DI 25, -DI 18 on a sell gives 7 * -1 < 0, so the check fails.
            var adxConditionMet = macdMode || snapshot.Adx > options.TrendFilterAdxLevel && (!options.TrendFilterRequireDi || (snapshot.PlusDi - snapshot.MinusDi) * directionSign > 0);

            // This is the current histogram (main minus signal), the same quantity HistPrev holds
            // for the previous bar.
            var macdLine = snapshot.MacdMain - snapshot.MacdSignal;
            // Condition 1 checks the sign of MACD. Condition 2 needs both the histogram and MACD
            // on the trade side. Condition 3 needs the histogram to move toward the trade side
            // since the previous bar. Any other value checks the histogram sign alone. Example for
            // 3 on a buy: a histogram of -0.0002 after -0.0005 gives +0.0003, so it passes.
            var macdConditionMet = adxMode || options.TrendFilterMacdCondition switch
            {
                1 => snapshot.MacdMain * directionSign > 0,
                2 => macdLine * directionSign > 0 && snapshot.MacdMain * directionSign > 0,
                3 => (macdLine - snapshot.HistPrev) * directionSign > 0,
                _ => macdLine * directionSign > 0,
            };

            // Invariant culture keeps the decimal separators in the message fixed whatever the
            // machine locale.
            var summary = string.Format(CultureInfo.InvariantCulture, "ADX{0}={1:F1} +DI={2:F1} -DI={3:F1} | MACD({4},{5},{6})={7:F5} sig={8:F5} | {9} {10:HH:mm}",
                options.TrendFilterAdxPeriod, snapshot.Adx, snapshot.PlusDi, snapshot.MinusDi,
                options.TrendFilterMacdFast, options.TrendFilterMacdSlow, options.TrendFilterMacdSignal, snapshot.MacdMain, snapshot.MacdSignal,
                timeframeName, snapshot.BarTime);

            return adxConditionMet && macdConditionMet
                ? (TrendFilterOutcome.Passed, string.Format(Bot.Resources.UIResources.lblTrendFilterAccepted, summary))
                : (TrendFilterOutcome.Rejected, string.Format(Bot.Resources.UIResources.lblTrendFilterRejected, isBuy ? "Buy" : "Sell", symbol, summary));
        }

        /// <summary>
        /// Download closed bars and calculate the trend snapshot, using the cache when possible.
        /// </summary>
        /// <param name="symbol">Symbol to check.</param>
        /// <param name="options">Current settings.</param>
        /// <returns>Current snapshot or null when data is not sufficient.</returns>
        private static async Task<Snapshot?> ComputeAsync(string symbol, Options options)
        {
            // Timeframes outside the five supported ones fall back to H1; this value, not the raw
            // option, drives the bar maths, the history length and the cache key.
            var coreTimeframe = options.TrendFilterTimeframe is 15 or 30 or 60 or 240 or 1440 ? options.TrendFilterTimeframe : 60;
            var serverTime = await MetaTraderManager.Execute<DateTime>(MetatraderApi.MetaTraderManager.GetServerTime, false);
            // A failed server-time call is treated the same as having no data.
            var brokerTime = serverTime.Success ? serverTime.Result : DateTime.MinValue;
            if (brokerTime == DateTime.MinValue)
                return null;

            // Start of the bar still forming. Example: broker time 13:47 on H4 is 827 minutes; 827
            // / 240 = 3 by integer division, and 3 * 240 = 720, so 12:00. D1 uses midnight.
            var currentBarTime = coreTimeframe switch
            {
                1440 => brokerTime.Date,
                _ => brokerTime.Date.AddMinutes((int)brokerTime.TimeOfDay.TotalMinutes / coreTimeframe * coreTimeframe),
            };

            // A cached snapshot is reused when its latest bar is the one just before the current
            // slot, or when it was already computed in this slot, so an older but accepted history
            // is not downloaded again until the next bar starts.
            lock (_cacheLock)
                if (_cache.TryGetValue(string.Join('|', symbol, coreTimeframe, options.TrendFilterAdxPeriod, options.TrendFilterMacdFast, options.TrendFilterMacdSlow, options.TrendFilterMacdSignal, options.TrendFilterMacdType), out var cached)
                    && (cached.BarTime >= currentBarTime.AddMinutes(-(int)coreTimeframe) || cached.CheckedSlot == currentBarTime))
                    return cached;

            // Calendar days of history to request per timeframe; the default branch serves D1.
            var historyDays = coreTimeframe switch
            {
                15 => 14,
                30 => 30,
                60 => 45,
                240 => 120,
                _ => 365,
            };

            PriceBarData[]? bars;
            try
            {
                // The range ends one bar past broker time so the newest bar is included; bars
                // still forming are dropped further down.
                var downloadTask = MetatraderApi.MetaTraderManager.DownloadPriceHistoryAsync(symbol, brokerTime.AddDays(-historyDays), brokerTime.AddMinutes(coreTimeframe), coreTimeframe);
                // If the delay finishes first, the check gives up after 15 seconds and returns no
                // data; the download task is not awaited any further here.
                if (await Task.WhenAny(downloadTask, Task.Delay(15000)) != downloadTask)
                {
                    Logger.Log($"TrendFilter: Failed to download {symbol} bars: timed out");
                    return null;
                }
                bars = await downloadTask;
            }
            catch (Exception ex)
            {
                Logger.Log($"TrendFilter: Failed to download {symbol} bars: {ex.Message}");
                return null;
            }

            if (bars is null)
                return null;

            // A bar counts as closed once its start plus one timeframe is at or before broker
            // time. Among bars with the same timestamp the last one in download order is kept, and
            // the result is sorted ascending as Compute expects.
            var closedBars = bars.Where(b => b.Time.AddMinutes(coreTimeframe) <= brokerTime).GroupBy(b => b.Time).Select(g => g.Last()).OrderBy(b => b.Time).ToArray();
            // Minimum history for the exponential series. Example: MACD 12/26/9 and ADX 14 give
            // max(40, 55, 84) = 84 bars.
            var requiredBars = Math.Max(40, Math.Max(options.TrendFilterMacdSlow + options.TrendFilterMacdSignal + 20, options.TrendFilterAdxPeriod * 6));
            // Also rejects history whose latest closed bar is more than four hours older than the
            // expected one. Example on H1 at 13:00: the expected bar is 12:00, so a latest bar
            // before 08:00 fails.
            if (closedBars.Length < requiredBars || closedBars[^1].Time < currentBarTime.AddMinutes(-coreTimeframe).AddHours(-4))
            {
                Logger.Log($"TrendFilter: Insufficient bars ({closedBars.Length}) on {TrendFilterManager.TimeframeName(coreTimeframe)} for {symbol}, latest {(closedBars.Length == 0 ? "n/a" : closedBars[^1].Time.ToString("u", CultureInfo.InvariantCulture))}");
                return null;
            }

            // The MACD type option chooses between EMA and simple averaging for the signal line.
            var snapshot = TrendFilterManager.Compute(closedBars, options.TrendFilterAdxPeriod, options.TrendFilterMacdFast, options.TrendFilterMacdSlow, options.TrendFilterMacdSignal, options.TrendFilterMacdType == (int)WellaVo.MacdPriceMode.EMA);
            snapshot.CheckedSlot = currentBarTime;
            lock (_cacheLock)
                _cache[string.Join('|', symbol, coreTimeframe, options.TrendFilterAdxPeriod, options.TrendFilterMacdFast, options.TrendFilterMacdSlow, options.TrendFilterMacdSignal, options.TrendFilterMacdType)] = snapshot;

            return snapshot;
        }

        /// <summary>
        /// Calculate ADX/MACD values from closed bars.
        /// </summary>
        /// <param name="bars">Closed bar history ordered by time ascending.</param>
        /// <param name="adxPeriod">Configured ADX period.</param>
        /// <param name="fast">Configured fast MACD period.</param>
        /// <param name="slow">Configured slow MACD period.</param>
        /// <param name="signalPeriod">Configured signal MACD period.</param>
        /// <param name="emaSignal">True when MACD signal uses EMA.</param>
        /// <returns>Snapshot for the latest bar.</returns>
        public static Snapshot Compute(IReadOnlyList<PriceBarData> bars, int adxPeriod, int fast, int slow, int signalPeriod, bool emaSignal)
        {
            // Expects bars sorted ascending, at least two of them, and at least signalPeriod + 1
            // for the simple signal; with fewer, the indexing below throws.
            var length = bars.Count;
            var closes = bars.Select(b => b.Close).ToArray();
            var highs = bars.Select(b => b.High).ToArray();
            var lows = bars.Select(b => b.Low).ToArray();

            // Index 0 has no prior bar and stays zero, so the smoothed DI series start at zero.
            var plusDm = new double[length];
            var minusDm = new double[length];
            for (var i = 1; i < length; i++)
            {
                var up = highs[i] - highs[i - 1];
                var down = lows[i - 1] - lows[i];
                // Only the larger of the up and down moves counts, and only when it is positive;
                // equal moves give zero to both.
                var plus = up > down && up > 0 ? up : 0;
                var minus = down > up && down > 0 ? down : 0;
                // True range runs from the lower of this low and the prior close to the higher of
                // this high and the prior close. Each directional move becomes a percentage of it,
                // or zero when the range is zero.
                var tr = Math.Max(highs[i], closes[i - 1]) - Math.Min(lows[i], closes[i - 1]);
                plusDm[i] = tr != 0 ? 100.0 * plus / tr : 0;
                minusDm[i] = tr != 0 ? 100.0 * minus / tr : 0;
            }

            // The per-bar percentages are smoothed with Smooth rather than summed, which gives +DI
            // and -DI directly.
            var plusDi = TrendFilterManager.Smooth(plusDm, adxPeriod);
            var minusDi = TrendFilterManager.Smooth(minusDm, adxPeriod);
            var dx = new double[length];
            for (var i = 0; i < length; i++)
            {
                var diSum = plusDi[i] + minusDi[i];
                // DX is the gap between the DIs as a percentage of their sum; e.g. +DI 30 and -DI
                // 10 give 100 * 20 / 40 = 50.
                dx[i] = diSum == 0 ? 0 : 100.0 * Math.Abs(plusDi[i] - minusDi[i]) / diSum;
            }

            var adx = TrendFilterManager.Smooth(dx, adxPeriod);
            // Both averages start from the first close, so the earliest MACD values are near zero.
            var fastEma = TrendFilterManager.Smooth(closes, fast);
            var slowEma = TrendFilterManager.Smooth(closes, slow);
            var macd = new double[length];
            for (var i = 0; i < length; i++)
                macd[i] = fastEma[i] - slowEma[i];

            // Signal line at one index: with emaSignal it is the EMA of MACD up to that index;
            // otherwise it is the plain mean of the last signalPeriod MACD values ending at that
            // index.
            double Signal(int index)
            {
                if (emaSignal)
                    return TrendFilterManager.Smooth(macd.Take(index + 1).ToArray(), signalPeriod)[index];

                var sum = 0.0;
                for (var i = index - signalPeriod + 1; i <= index; i++)
                    sum += macd[i];
                return sum / signalPeriod;
            }

            // HistPrev is the previous bar's histogram, which CheckAsync compares with the current
            // one for MACD condition 3.
            return new Snapshot
            {
                BarTime = bars[^1].Time,
                Adx = adx[^1],
                PlusDi = plusDi[^1],
                MinusDi = minusDi[^1],
                MacdMain = macd[^1],
                MacdSignal = Signal(length - 1),
                HistPrev = macd[^2] - Signal(length - 2),
            };
        }

        /// <summary>
        /// Exponential moving average with alpha = 2 / (period + 1), seeded with the first value.
        /// Example: period 14 gives alpha 0.1333, while period 1 gives alpha 1 and returns the
        /// input unchanged. An empty array throws at index 0.
        /// </summary>
        private static double[] Smooth(double[] values, int period)
        {
            var alpha = 2.0 / (period + 1);
            var smoothed = new double[values.Length];
            smoothed[0] = values[0];
            for (var i = 1; i < values.Length; i++)
                smoothed[i] = alpha * values[i] + (1 - alpha) * smoothed[i - 1];
            return smoothed;
        }
    }
}
