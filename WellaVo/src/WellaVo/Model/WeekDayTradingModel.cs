/*
 * Keeps a per-weekday trading switch. The shared static list covers Monday through Sunday, with
 * localized names and a flag marking today's entry.
 */
using WellaVo.Helper;
using System;

namespace WellaVo.Model
{
    public class WeekDayTradingModel
    {
        /// <summary>
        /// A static, settable array shared by every caller. It starts with all seven days enabled,
        /// ordered Monday first. Since DayOfWeek.Sunday is 0, an index here does not equal the enum
        /// value: Monday is at index 0 but has value 1.
        /// </summary>
        public static WeekDayTradingModel[] DayOfWeekArray { get; set; } =
        [
            new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Monday,
                IsEnabled = true
            },
            new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Tuesday,
                IsEnabled = true
            },
             new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Wednesday,
                IsEnabled = true
            },
            new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Thursday,
                IsEnabled = true
            },
            new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Friday,
                IsEnabled = true
            },
            new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Saturday,
                IsEnabled = true
            },
            new WeekDayTradingModel()
            {
                DayOfWeek = DayOfWeek.Sunday,
                IsEnabled = true
            },
        ];

        public DayOfWeek DayOfWeek { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Recomputed on every read through the localization helper, so it follows the current
        /// DayOfWeek value.
        /// </summary>
        public string Name => EnumLocalizeHelper.GetDayOfWeekLocalize(DayOfWeek);

        /// <summary>
        /// True for the entry of today's weekday (local time).
        /// </summary>
        public bool IsCurrentDay => DayOfWeek == DateTime.Now.DayOfWeek;
    }
}
