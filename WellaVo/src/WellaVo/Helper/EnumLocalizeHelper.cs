using System;
using Bot.Resources;
using WellaVo.Model.Enums;

namespace WellaVo.Helper
{
    /// <summary>
    /// Localized names of enum values, read from the "Enum" + name resources (e.g. EnumMonday);
    /// a value without a resource shows its own name.
    /// </summary>
    public static class EnumLocalizeHelper
    {
        public static string GetDayOfWeekLocalize(DayOfWeek dayOfWeek) => Localize(dayOfWeek.ToString());

        public static string GetTargetDateTypeLocalize(TargetDateType targetDateType) => Localize(targetDateType.ToString());

        private static string Localize(string name) => UIResources.ResourceManager.GetString("Enum" + name, UIResources.Culture) ?? name;
    }
}
