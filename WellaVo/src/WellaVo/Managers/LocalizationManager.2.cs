/*
 * Maps the configured language option to a culture and applies it to the calling thread and to
 * UIResources, so formatting and resource strings follow the option. Only the current thread's
 * culture changes, and strings read before this call keep the earlier culture.
 */
using System.Globalization;
using System.Threading;
using WellaVo.Model.Enums;
using Bot.Resources;

namespace WellaVo.Managers
{
    public class LocalizationManager
    {
        public static void Initialize()
        {
            Language language = Settings.SettingsManager.Options.LocalizationLanguage;

            CultureInfo culture;

            if (language == Language.English)
            {
                culture = new CultureInfo("en-US");
            }
            else if (language == Language.Portugues)
            {
                culture = new CultureInfo("pt-BR");
            }
            else if (language == Language.Russian)
            {
                culture = new CultureInfo("ru-RU");
            }
            else if (language == Language.Chinese)
            {
                culture = new CultureInfo("zh-CN");
            }
            else
            {
                // Any other option value keeps the thread's existing culture.
                culture = CultureInfo.CurrentCulture;
            }

            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            // This makes lookups through UIResources use this culture.
            UIResources.Culture = culture;
        }
    }
}
