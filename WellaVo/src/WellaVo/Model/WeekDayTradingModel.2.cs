/*
 * Describes one weekday with an enabled flag and a localized name, plus a shared static array
 * seeded with all seven days.
 */
using WellaVo.Helper;

namespace WellaVo.Model;

public class WeekDayTradingModel
{
    /// <summary>
    /// Shared by every caller; its setter is public, so the array can be replaced or edited in
    /// place.
    /// </summary>
    public static WeekDayTradingModel[] DayOfWeekArray { get; set; }

    public DayOfWeek DayOfWeek { get; set; }

    public bool IsEnabled { get; set; }

    public string Name => EnumLocalizeHelper.GetDayOfWeekLocalize(DayOfWeek);

    /// <summary>
    /// Runs once before first use and orders Monday to Sunday, so an array index differs from the
    /// DayOfWeek value, where Sunday is 0.
    /// </summary>
    static WeekDayTradingModel()
    {
        var days = new WeekDayTradingModel[7];
        days[0] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Monday, IsEnabled = true
        };
        days[1] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Tuesday, IsEnabled = true
        };
        days[2] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Wednesday, IsEnabled = true
        };
        days[3] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Thursday, IsEnabled = true
        };
        days[4] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Friday, IsEnabled = true
        };
        days[5] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Saturday, IsEnabled = true
        };
        days[6] = new WeekDayTradingModel
        {
            DayOfWeek = System.DayOfWeek.Sunday, IsEnabled = true
        };
        DayOfWeekArray = days;
    }
}
