/*
 * Matches chat message text against keyword lists and sets flags for the trade changes it asks
 * for: securing, closing all, half or specific parts, and changing stop-loss or take-profit.
 * FindTradeModificators first scans a lowered copy against the user lists in
 * SettingsManager.Options.CustomModificatorTypeDictionary. For each result still unset, it then
 * scans an emoji-rewritten copy against the built-in lists from Const.GetSpecificConst.
 * MarkBreakevenWord rewrites stop and safe phrases into a SAFE token for the built-in secure
 * check. IsCloseAll is a standalone check of a single user list. IsTicketSystem pulls a positive
 * numeric ticket id out of the word that carries a ticket prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WellaVo.Helper;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Managers;
using WellaVo.Settings;
using WellaVo.Utils;
using System.Text.RegularExpressions;
using RestClientBotty;
using System.Collections.Concurrent;

namespace WellaVo.Managers
{
    public static class ParserManager
    {
        /// <summary>
        /// Alternatives: "safe" with an optional # and a 4 to 6 digit number; "stop" with a number
        /// that may have decimals; "sl" and a number before or after the phrase "в плюс"; or, right
        /// after a newline, a lone digit 2 to 9 with up to four plus signs.
        /// </summary>
        static readonly Regex _safeCtx = new Regex(@"(?:(?i:safe)\s*?[#]?\W*?(\d{4,6}))|stop\s*?[:-]?\W*?(\d+(\.\d+)?)|sl\s*?[:-]?\s*?(\d+(\.\d+)?)\s*?(даже\s+)?в\s+плюс|в\s+плюс[^\n]*?sl\s*?[:-]?\s*?(\d+(\.\d+)?)|(?<=\n)(?:\s*?(?:тейк-)?\s*?\b)[2-9][+]{0,4}\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a number, "RR" or "Стоп", then a second number, with optional spaces, dots or
        /// hyphens between them and an optional trailing dot, hyphen or line break.
        /// </summary>
        static readonly Regex _safeCtx_1 = new Regex(@"\b\d+(\s|\.)?\d*(\s|\.)?(RR|Стоп)(\s|-)?\d+(\s|\.)?\d*\b(\.|-|\r|\n)?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches "++", the letters "руб" (spaces between them are allowed), a number that may
        /// have a decimal part, and a closing "++".
        /// </summary>
        static readonly Regex _safeCtx_2 = new Regex(@"(\+\+)\s*?р\s*?у\s*?б\s*?\d+(\s*?[.,]\s*?\d+)?\s*?\+\+", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a 4 to 6 digit figure that is reported as a result: one followed by %, one after
        /// a plus sign, one wrapped in plus signs, or one after one of the listed verbs and
        /// followed by "тп" or "пункт".
        /// </summary>
        static readonly Regex _positiveCtx = new Regex(@"\d{4,6}\s*?%|(?:\+|на|набрали|взял[иа]|был[аи]|поймали|получилось|пойман[аоы]|словлен[аоы]|словили|все|пробили|профит)\s*?\d{4,6}\s*?тп\s*?(?:[.,!:-]|(?:п\s*?у\s*?н\s*?к\s*?т(а|о|ы|у|ом|е)?\s*?[.,!:-]*?\s*?)?\d{4,6}\s*?(тп|пункт))|\+\s*?\d{4,6}\s*?(п\s*?у\s*?н\s*?к\s*?т(ов|а|о|ы|у|ом|е)?)?\s*?|(?:\-|\b)\+\s*?\d{4,6}\s*?(п\s*?у\s*?н\s*?к\s*?т(ов|а|о|ы|у|ом|е)?)?\s*?\+", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Looks only at the text before the given index, so a match stays as it is when any result
        /// pattern appears earlier. Callers must pass the same string the match index was taken
        /// from.
        /// </summary>
        static bool IsContext(string text, int length)
        {
            return _positiveCtx.IsMatch(text.Substring(0, length));
        }

        /// <summary>
        /// Null input gives an empty string and empty input is returned unchanged. Three
        /// replacement passes run in order, and each pass works on the output of the one before it.
        /// </summary>
        public static string MarkBreakevenWord(string message)
        {
            string text;

            if (String.IsNullOrEmpty(message) == true)
            {
                return message ?? String.Empty;
            }
            // The indices come from message, which is also the string being replaced, so IsContext
            // cuts the original text at each match.
            text = _safeCtx.Replace(message, (m) =>
                IsContext(message, m.Index) ? m.Value : "SAFE");

            // Drops the last four characters of the match and appends RR. For example, "1 Стоп
            // 1234" (11 characters) keeps "1 Стоп " and becomes "1 Стоп RR". The shortest possible
            // match, such as "1RR1", becomes just "RR".
            text = _safeCtx_1.Replace(text, m =>
                (!IsContext(text, m.Index) ? (m.Value.Substring(0, m.Value.Length - 4) + "RR")
                : m.Value));

            // The count is taken on the original message and is case-sensitive, so only a capital
            // S alone at a line start counts. The "++руб++" pass runs only when there are zero or
            // one such markers.
            if (Regex.Matches(message, @"(?:(^|\n)S\b|безу\s+готов)").Count <= 1)
            {
                string newText = _safeCtx_2.Replace(text, m =>
                    IsContext(text, m.Index) ? m.Value : "++SAFE");
                return newText;
            }
            return text;
        }

        // Trade modificators
        public static bool IsCloseAll(string receiveMessage)
        {
            string[] closeAllCondition;
            // A missing key gets an empty array written into the shared settings, and with an
            // empty array the method returns false.
            if (!SettingsManager.Options.CustomModificatorTypeDictionary.ContainsKey(SmartBottyModificationType.CloseAll))
            {
                SettingsManager.Options.CustomModificatorTypeDictionary.Add(SmartBottyModificationType.CloseAll, new string[0]);
            }
            // Each run of three plus or minus signs becomes "xxx" before lowering, so such runs
            // cannot match keywords made of those signs. Both sides are lowered and compared
            // ordinally.
            string convertMessage = new Regex("[+-]{3}").Replace(receiveMessage, "xxx").ToLower();
            closeAllCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.CloseAll];

            for (int i = 0; i < closeAllCondition.Length; i++)
            {
                string item = closeAllCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Outputs all start false or null. The SL and TP outputs hold the matched keyword itself
        /// rather than a value, and stay null when nothing matches.
        /// </summary>
        public static void FindTradeModificators(string receiveMessage, out bool securiseIsAvailable, out bool closeIsAvailable, out bool closeHalfIsAvailable,
            out string modifySlIsAvailable, out string modifyTPIsAvailable, out bool closeTP1Only,
            out bool closeTP2Only, out bool closeTP3Only)
        {
            securiseIsAvailable = false;
            string convertMessage;

            string[] securiseCondition;
            string[] breakevenCondition;
            string[] closeHalfCondition;
            string[] closeCondition;
            string[] modifySLCondition;
            string[] modifyTPCondition;

            closeIsAvailable = false;
            closeHalfIsAvailable = false;
            closeTP1Only = false;
            closeTP2Only = false;
            closeTP3Only = false;
            modifySlIsAvailable = null;
            modifyTPIsAvailable = null;

            convertMessage = new Regex("[+-]{3}").Replace(receiveMessage, "xxx").ToLower();

            // The default settings hold an entry for each of these keys.
            securiseCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.Secure];
            breakevenCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.SetBreakeven];
            closeHalfCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.CloseHalf];
            closeCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.Close];
            modifySLCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.SetStopLoss];
            modifyTPCondition = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.SetTakeProfit];
            // FormKC folds compatibility forms, such as full-width letters, into their plain
            // forms. The keywords themselves are only lowered, not normalized.
            convertMessage = convertMessage.Normalize(NormalizationForm.FormKC);

            // Each loop stops at its first hit, so for SL and TP the first matching keyword in
            // list order is the one returned.
            for (int i = 0; i < securiseCondition.Length; i++)
            {
                string item = securiseCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    securiseIsAvailable = true;
                    break;
                }
            }
            // Breakeven keywords set the same secure flag as the Secure list.
            for (int i = 0; i < breakevenCondition.Length; i++)
            {
                string item = breakevenCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    securiseIsAvailable = true;
                    break;
                }
            }
            for (int i = 0; i < closeHalfCondition.Length; i++)
            {
                string item = closeHalfCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    closeHalfIsAvailable = true;
                    break;
                }
            }
            for (int i = 0; i < closeCondition.Length; i++)
            {
                string item = closeCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    closeIsAvailable = true;
                    break;
                }
            }
            for (int i = 0; i < modifySLCondition.Length; i++)
            {
                string item = modifySLCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    modifySlIsAvailable = item;
                    break;
                }
            }
            for (int i = 0; i < modifyTPCondition.Length; i++)
            {
                string item = modifyTPCondition[i];
                if (convertMessage.Contains(item.ToLower(), StringComparison.Ordinal))
                {
                    modifyTPIsAvailable = item;
                    break;
                }
            }
            // The built-in scans use the raw message after emoji rewriting, not the
            // "xxx"-converted copy. They lower it and strip literal "xxx" each time, and compare
            // items as they are, so only lowercase items can match.
            string parsedMessage = ParseMessage(receiveMessage);
            parsedMessage = parsedMessage.Normalize(NormalizationForm.FormKC);

            if(securiseIsAvailable == false)
            {
                foreach (string item in Const.GetSpecificConst(ConstType.Securise))
                {
                    // Only this check goes through MarkBreakevenWord, so a SAFE token becomes
                    // "safe" after lowering and can be found by the Securise list.
                    if (MarkBreakevenWord(parsedMessage).ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        securiseIsAvailable = true;
                        break;
                    }
                }
            }

            if (closeHalfIsAvailable == false)
            {
                foreach (string item in Const.GetSpecificConst(ConstType.CloseHalf))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        closeHalfIsAvailable = true;
                        break;
                    }
                }
            }

            if (closeIsAvailable == false)
            {
                // Only the first Close keyword that appears is examined. A NotClose phrase
                // anywhere in the text, or the word-continuation regex, clears the flag, and the
                // loop breaks without trying later Close keywords.
                foreach (string item in Const.GetSpecificConst(ConstType.Close))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        closeIsAvailable = true;
                        foreach (string closeBulk in Const.GetSpecificConst(ConstType.NotClose))
                        {
                            if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(closeBulk))
                            {
                                closeIsAvailable = false;
                                break;
                            }
                        }

                        // Only a keyword that a letter continues, as in "closed", cancels the
                        // close. The keyword is inserted into the pattern as it is, so regex
                        // characters in it act as pattern syntax.
                        if (Regex.IsMatch(parsedMessage.ToLower().Replace("xxx", string.Empty), @"(?<!=[\d\s])\b" + item + @"(?=[^\W\d])"))
                        {
                            closeIsAvailable = false;
                        }
                        break;
                    }
                }
            }

            // The part flags are only looked at once a close was found. They are independent, so
            // several can be true at once.
            if (closeIsAvailable)
            {
                foreach (string item in Const.GetSpecificConst(ConstType.CloseTP1))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        closeTP1Only = true;
                        break;
                    }
                }

                foreach (string item in Const.GetSpecificConst(ConstType.CloseTP2))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        closeTP2Only = true;
                        break;
                    }
                }

                foreach (string item in Const.GetSpecificConst(ConstType.CloseTP3))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        closeTP3Only = true;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(modifySlIsAvailable))
            {
                // Runs only when no user SL keyword matched, and keeps the first built-in keyword
                // found.
                foreach (string item in Const.GetSpecificConst(ConstType.ModifySL))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        modifySlIsAvailable = item;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(modifyTPIsAvailable))
            {
                foreach (string item in Const.GetSpecificConst(ConstType.ModifyTP))
                {
                    if (parsedMessage.ToLower().Replace("xxx", string.Empty).Contains(item))
                    {
                        modifyTPIsAvailable = item;
                        // Returning here has the same effect as breaking, because this is the
                        // method's last step.
                        return;
                    }
                }
            }
        }

        static string ParseMessage(string message)
        {
            // Rewrites the listed emoji into plain characters, so keycap emoji become their digits
            // and the check and chart marks become "+". Digit and sign patterns then see them.
            return message.Replace("⏺️", "С ").Replace("🔴", "С ")
                .Replace("📈", "+").Replace("✅", "+")
                .Replace("➖", "х")
                .Replace("‼️", "!").Replace("❗️", "!")
                .Replace("0️⃣","0")
                .Replace("1️⃣", "1")
                .Replace("2️⃣", "2")
                .Replace("3️⃣", "3")
                .Replace("4️⃣", "4")
                .Replace("5️⃣", "5")
                .Replace("6️⃣", "6")
                .Replace("7️⃣", "7")
                .Replace("8️⃣", "8")
                .Replace("9️⃣", "9")
                .Replace("▫️", ".");
        }

        /// <summary>
        /// ticketID stays 0 and both flags stay false unless some prefix yields a positive id.
        /// </summary>
        public static void IsTicketSystem(string message, out bool isTicketSystem, out long ticketID, out bool forceModification, string chatName)
        {
            string normalizedMessage;
            List<string> ticketPrefixes;
            ticketID = 0;

            isTicketSystem = false;
            forceModification = false;

            // Line breaks are removed without adding a space, so the last word of one line joins
            // the first word of the next. Words are later split on spaces only.
            normalizedMessage = message.ToLower().Replace("\n", string.Empty).Replace("\r", string.Empty);
            ticketPrefixes = Const.GetSpecificConst(ConstType.TicketID);
            if (chatName != null && chatName.ToLower().Contains("DBxVkOqy"))
            {
                ticketPrefixes.Add("fhcMf3dc");
            }
            foreach (string item in ticketPrefixes)
            {
                if (normalizedMessage.Contains(item))
                {
                    // Takes the first space-separated word that contains the prefix, removes the
                    // prefix and parses the rest. The cast to long drops any fraction, so 123.7
                    // becomes 123.
                    string ticketWord = normalizedMessage.Split(' ').FirstOrDefault(delegate (string word) { return word.Contains(item); });
                    if (!string.IsNullOrEmpty(ticketWord))
                    {
                        ticketID = (long)DecimalHelper.ExtractDecimalFromString(ticketWord.Replace(item, string.Empty));

                        // A zero or negative result moves on to the next prefix instead of
                        // stopping the search.
                        if (ticketID > 0)
                        {
                            isTicketSystem = true;
                            break;
                        }
                    }
                }
            }

            // The force flag is only checked once a ticket id was found.
            if (isTicketSystem)
            {
                forceModification = normalizedMessage.Contains("Tj5QxLw");
            }
        }
    }
}
