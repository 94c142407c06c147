/*
 * Applies the language chosen in SettingsManager.Options to the calling thread's formatting
 * culture, to its UI culture and to UIResources.Culture, so that numbers, dates and resource
 * strings match. Each supported language maps to one fixed culture name. Other threads keep their
 * own cultures.
 */
using Bot.Resources;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using System.Globalization;
using System.Threading;

namespace WellaVo.Managers;
public class LocalizationManager
{
    public static void Initialize()
    {
        // Each case sets all three cultures. If one were left out, resource strings would come out
        // in one language while dates and numbers used another.
        switch (SettingsManager.Options.LocalizationLanguage)
        {
            case Language.Portugues:
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-PT");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-PT");
                UIResources.Culture = new CultureInfo("pt-PT");
                break;
            case Language.Ingles:
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                UIResources.Culture = new CultureInfo("en-US");
                break;
            case Language.Espanha:
                Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-ES");
                UIResources.Culture = new CultureInfo("es-ES");
                break;
            case Language.France:
                Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                UIResources.Culture = new CultureInfo("fr-FR");
                break;
            default:
                // CultureInfo.CurrentCulture is this thread's current culture, so the formatting
                // culture stays as it is. The UI culture and UIResources take that same culture.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentCulture;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
                UIResources.Culture = CultureInfo.CurrentCulture;
                break;
        }
    }
}
