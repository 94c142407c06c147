/*
 * Flags trade-modification commands in an incoming message in two passes. The first pass checks
 * the message against the user's keyword lists from settings. The second pass checks built-in
 * constant lists against a normalized copy of the raw message, and only for results the first pass
 * left unset. The close, close-half and breakeven results are booleans, while the SL and TP modify
 * results hold the matched keyword. The per-TP close flags are only examined once a close has been
 * detected.
 */
using System.Text.RegularExpressions;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using RestClientBotty;

namespace WellaVo.Managers;

public static class ParserManager
{
    public static void FindTradeModificators(
        string receiveMessage,
        out bool securiseIsAvailable,
        out bool closeIsAvailable,
        out bool closeHalfIsAvailable,
        out string? modifySlIsAvailable,
        out string? modifyTPIsAvailable,
        out bool closeTP1Only,
        out bool closeTP2Only,
        out bool closeTP3Only)
    {
        closeTP1Only = false;
        closeIsAvailable = false;
        closeHalfIsAvailable = false;
        closeTP2Only = false;
        closeTP3Only = false;
        modifyTPIsAvailable = null;
        var regex = new Regex(RegexConst.RegexStatement);
        // Settings keywords are matched against text with every regex match removed, and both
        // sides are lowercased, so this pass ignores case.
        var messageReplaced = regex.Replace(receiveMessage, string.Empty).ToLower();
        securiseIsAvailable = false;
        modifySlIsAvailable = null;
        foreach (var item in SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.SECURISE_ENTREE])
            if (messageReplaced.Contains(item.ToLower()))
            {
                securiseIsAvailable = true;
                break;
            }

        foreach (var item in SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.CLOSE_HALF])
            if (messageReplaced.Contains(item.ToLower()))
            {
                closeHalfIsAvailable = true;
                break;
            }

        foreach (var item in SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.CLOSE])
            if (messageReplaced.Contains(item.ToLower()))
            {
                closeIsAvailable = true;
                break;
            }

        foreach (var item in SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.MODIFY_TP])
            if (messageReplaced.Contains(item.ToLower()))
            {
                modifyTPIsAvailable = item;
                break;
            }

        foreach (var item in SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.MODIFY_SL])
            if (messageReplaced.Contains(item.ToLower()))
            {
                modifySlIsAvailable = item;
                break;
            }

        // The fallback works from the raw message, so text removed by the regex still counts here.
        // ParseMessage substitutes before lowercasing, so its replacements are case-sensitive. The
        // constant items are not lowercased before comparison.
        var tmp = ParseMessage(receiveMessage);
        // The substitutions run again here, the second one after lowercasing, so a RISQUE_COMPARE
        // occurrence that only matches in lower case is still mapped to SL_COMPARE.
        if (securiseIsAvailable == false)
            foreach (var item in Const.GetSpecificConst(ConstType.SECURISE_ENTREE_COMPARE))
                if (tmp.Replace(Const.SL, Const.SL_COMPARE).ToLower().Replace(Const.RISQUE_COMPARE, Const.SL_COMPARE)
                    .Contains(item))
                {
                    securiseIsAvailable = true;
                    break;
                }

        if (closeHalfIsAvailable == false)
            foreach (var item in Const.GetSpecificConst(ConstType.CLOSE_HALF_COMPARE))
                if (tmp.ToLower().Contains(item))
                {
                    closeHalfIsAvailable = true;
                    break;
                }

        if (closeIsAvailable == false)
            foreach (var item in Const.GetSpecificConst(ConstType.CLOSE_COMPARE))
                if (tmp.ToLower().Contains(item))
                {
                    closeIsAvailable = true;

                    // A close match is cancelled if any NOT_CLOSE phrase appears anywhere in the
                    // text.
                    foreach (var itemNot in Const.GetSpecificConst(ConstType.NOT_CLOSE))
                        if (tmp.ToLower().Contains(itemNot))
                        {
                            closeIsAvailable = false;
                            break;
                        }
                    // The item must also stand as a whole word. It goes into the pattern
                    // unescaped, so any regex metacharacters in it take effect.
                    if (!Regex.IsMatch(tmp.ToLower(),
                            @"\b" + item + @"\b"))
                        closeIsAvailable = false;
                    // Only the first CLOSE_COMPARE item that appears is tested. If that one is
                    // vetoed, later items are not tried and close stays false.
                    break;
                }

        // The three TP flags are independent, so several can be true together. They apply whether
        // the close came from settings or from the constants.
        if (closeIsAvailable)
        {
            foreach (var item in Const.GetSpecificConst(ConstType.CLOSE_TP_1))
                if (tmp.ToLower().Contains(item))
                {
                    closeTP1Only = true;
                    break;
                }
            foreach (var item in Const.GetSpecificConst(ConstType.CLOSE_TP_2))
                if (tmp.ToLower().Contains(item))
                {
                    closeTP2Only = true;
                    break;
                }
            foreach (var item in Const.GetSpecificConst(ConstType.CLOSE_TP_3))
                if (tmp.ToLower().Contains(item))
                {
                    closeTP3Only = true;
                    break;
                }
        }


        // IsNullOrEmpty means an empty settings keyword also lets the constant fallback run.
        if (string.IsNullOrEmpty(modifySlIsAvailable))
            foreach (var item in Const.GetSpecificConst(ConstType.MODIFY_SL))
                if (tmp.ToLower().Contains(item))
                {
                    modifySlIsAvailable = item;
                    break;
                }

        if (!string.IsNullOrEmpty(modifyTPIsAvailable))
            return;
        foreach (var item in Const.GetSpecificConst(ConstType.MODIFY_TP))
            if (tmp.ToLower().Contains(item))
            {
                modifyTPIsAvailable = item;
                break;
            }
    }

    /// <summary>
    /// The replacements run in a fixed order and are ordinal, so they are case-sensitive. SL and
    /// RISQUE both become SL_COMPARE, AROUND becomes ENTRY_COMPARE, and OBJECTIF becomes
    /// TP_COMPARE.
    /// </summary>
    private static string ParseMessage(string message)
    {
        return message.Replace(Const.SL, Const.SL_COMPARE).Replace(Const.RISQUE_COMPARE, Const.SL_COMPARE)
            .Replace(Const.AROUND_COMPARE, Const.ENTRY_COMPARE).Replace(Const.OBJECTIF_COMPARE, Const.TP_COMPARE);
    }
}
