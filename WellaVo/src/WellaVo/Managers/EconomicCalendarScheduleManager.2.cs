/*
 * Decides whether trading on a currency pair should be held back because of economic news. Both
 * checks first refresh a shared calendar kept in SettingsManager.Options when UpdateNeeded says it
 * is stale. The refresh is done by LoadEconomicCalendar, which fetches events with the stored
 * license credentials and saves them with the check date. They then keep events whose currency
 * matches either half of the pair and whose impact level is enabled. EconomicCalendarIsBlocked
 * splits those events around the current UTC time, while ShouldStopTrade keeps only events that
 * started within a caution window.
 */
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaVo.Managers
{
    public static class EconomicCalendarScheduleManager
    {
        /// <summary>
        /// Controllo se ci sono notizie economiche per le valute della coppia indicata, secondo gli impatti selezionati.
        /// </summary>
        /// <param name="item">coppia di valute da controllare</param>
        /// <param name="before">notizie già avvenute</param>
        /// <param name="after">notizie future</param>
        /// <returns>true se ci sono notizie economiche con la coppia indicata, false altrimenti</returns>
        public static bool EconomicCalendarIsBlocked(ForexItem item, out EconomicCalendarModel[] before, out EconomicCalendarModel[] after)
        {
            bool isBlocked = false;

            #region VALIDATION
            // With no impact level enabled no event can match, so both outputs are null and the
            // calendar is not refreshed.
            if (!SettingsManager.Options.UseLowImpact && !SettingsManager.Options.UseMediumImpact && !SettingsManager.Options.UseHighImpact)
            {
                before = null;
                after = null;
                return false;
            }

            if (UpdateNeeded())
            {
                LoadEconomicCalendar();
            }
            #endregion

            DateTime baseTime = DateTime.UtcNow;

            // The first three and next three characters of Symbol are taken as the two currencies,
            // so "EURUSD" matches EUR and USD events; a symbol shorter than six characters makes
            // Substring throw.
            EconomicCalendarModel[] tempList = SettingsManager.Options.EconomicCalendarList.Where(x => x.Currency == item.Symbol.Substring(0, 3) || x.Currency == item.Symbol.Substring(3, 3)).ToArray();

            // Entries are appended grouped by impact, low then medium then high, so the list is
            // not in time order.
            var list = new List<EconomicCalendarModel>();
            if (SettingsManager.Options.UseLowImpact)
                list.AddRange(tempList.Where(a => a.EconomicImpact == EconomicImpactEnum.LOW));
            if (SettingsManager.Options.UseMediumImpact)
                list.AddRange(tempList.Where(a => a.EconomicImpact == EconomicImpactEnum.MEDIUM));
            if (SettingsManager.Options.UseHighImpact)
                list.AddRange(tempList.Where(a => a.EconomicImpact == EconomicImpactEnum.HIGH));

            if (list.Count == 0)
            {
                before = null;
                after = null;
                return false;
            }

            // Every entry lands in exactly one of before or after, with an event at exactly
            // baseTime counted as past, so any non-empty list yields true.
            before = list.Where(j => j.EventTimeUtc <= baseTime).ToArray();
            after = list.Where(j => j.EventTimeUtc > baseTime).ToArray();

            if (before.Length > 0 || after.Length > 0)
            {
                isBlocked = true;
            }
            else
            {
                before = null;
            }

            return isBlocked;
        }

        public static void LoadEconomicCalendar()
        {
            try
            {
                // Missing credentials end the load silently, leaving the stored calendar and check
                // date unchanged.
                if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out string licenseId)) return;
                if (!CredentialManager.TryGetPassword(Const.APP_ID, out string appId)) return;

                LicenseModel licenseModel = new LicenseModel
                {
                    License = licenseId,
                    AppID = appId
                };

                var responseForexEvents = RequestServerManager.GetEconomicCalendar(licenseModel);
                // Only a NO_ERROR response replaces the list and stamps today's UTC date, which
                // makes UpdateNeeded return false for the rest of that UTC day.
                if (responseForexEvents.Result.Result == InfoDataEnum.NO_ERROR)
                {
                    SettingsManager.Options.EconomicCalendarList = responseForexEvents.Result.Data?.ToList();
                    SettingsManager.Options.LastCheckEconomicCalendar = DateTime.UtcNow.Date;
                    SettingsManager.SaveSettings();
                }
                else
                {
                    Logger.Log("RISPOSTA NEWS FALLITA. " + responseForexEvents.Result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers go on with whatever calendar was
                // stored before.
                Logger.Log(ex);
            }
        }

        public static bool ShouldStopTrade(ForexItem item, out EconomicCalendarModel[] before)
        {
            bool shouldStopTrade = false;

            #region VALIDATION
            if (!SettingsManager.Options.UseLowImpact && !SettingsManager.Options.UseMediumImpact && !SettingsManager.Options.UseHighImpact)
            {
                before = null;
                return false;
            }

            if (UpdateNeeded())
            {
                LoadEconomicCalendar();
            }
            #endregion

            DateTime baseTime = DateTime.UtcNow;

            EconomicCalendarModel[] tempList = SettingsManager.Options.EconomicCalendarList.Where(x => x.Currency == item.Symbol.Substring(0, 3) || x.Currency == item.Symbol.Substring(3, 3)).ToArray();

            var list = new List<EconomicCalendarModel>();
            if (SettingsManager.Options.UseLowImpact)
                list.AddRange(tempList.Where(a => a.EconomicImpact == EconomicImpactEnum.LOW));
            if (SettingsManager.Options.UseMediumImpact)
                list.AddRange(tempList.Where(a => a.EconomicImpact == EconomicImpactEnum.MEDIUM));
            if (SettingsManager.Options.UseHighImpact)
                list.AddRange(tempList.Where(a => a.EconomicImpact == EconomicImpactEnum.HIGH));

            if (list.Count == 0)
            {
                before = null;
                return false;
            }

            // Keeps events that have started and whose start plus UseCaution.Minutes has not yet
            // passed: with an event at 14:30 and a value of 15, trading stops from 14:30 through
            // 14:45 inclusive.
            before = list.Where(j => j.EventTimeUtc <= baseTime && baseTime <= j.EventTimeUtc.AddMinutes(SettingsManager.Options.UseCaution.Minutes)).ToArray();

            if (before.Length > 0)
            {
                shouldStopTrade = true;
            }
            else
            {
                before = null;
            }

            return shouldStopTrade;
        }

        public static bool UpdateNeeded()
        {
            bool isNewDay;
            DateTime lastcheck;
            
            // A missing check date or an empty list forces a reload, so a day with no stored
            // events triggers a reload on every call.
            if (SettingsManager.Options.LastCheckEconomicCalendar == null || SettingsManager.Options.EconomicCalendarList.Count == 0)
                return true;
            else
            {
                lastcheck = SettingsManager.Options.LastCheckEconomicCalendar.Value;
                // Only the UTC calendar day is compared, so a calendar loaded at 23:59 UTC is
                // reloaded one minute later.
                isNewDay = lastcheck.Date != DateTime.UtcNow.Date;

                if (isNewDay)
                    return true;

                return false;
            }
        }
    }
}
