using System;
using WellaVo.Model.Enums;
using WellaVo.Settings;

namespace WellaVo.Helper
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Starts a new target period (the day, the week from Monday or the month, after
        /// TargetDateType) once the stored one has ended or the period type has changed; the
        /// period's start balance is the account balance at that moment.
        /// </summary>
        public static void SetCorrectTimeIfNeeded()
        {
            var options = SettingsManager.Options;
            var now = DateTime.Now;
            var start = options.TargetDateType switch
            {
                TargetDateType.Daily => now.Date,
                TargetDateType.Weekly => now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)),
                _ => new DateTime(now.Year, now.Month, 1)
            };
            if (options.StartTargetDateTime == start && options.OldTargetDateType == options.TargetDateType) return;

            options.StartTargetDateTime = start;
            options.OldTargetDateType = options.TargetDateType;
            if (MetatraderApi.MetaTraderManager.IsConnected) options.StartTargetBalance = MetatraderApi.MetaTraderManager.GetAccountBalance();
            SettingsManager.SaveSettings();
        }
    }
}
