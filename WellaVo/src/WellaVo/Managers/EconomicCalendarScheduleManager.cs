/*
 * Decides whether trading should pause, based on two configurable UTC time-of-day windows and on
 * economic calendar events for a currency pair's base and quote currencies. Every flag, threshold
 * and time is read from SettingsManager.Options, which also holds the cached calendar list and the
 * UTC date it was last fetched. Both calendar checks call UpdateNeeded first and, when the cache
 * is missing, empty or from an earlier UTC day, refresh it through LoadEconomicCalendar, which
 * fetches from the server using stored credentials and saves the settings. The checks then keep
 * today's events for the pair at enabled impact levels and test each against per-level minute
 * windows around the current UTC time.
 */
using Bot.Resources;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using RestClientBotty;
using Result = RestClientBotty.Result;

namespace WellaVo.Managers;
#pragma warning disable 8618

public static class EconomicCalendarScheduleManager
{
    /// <summary>
    /// Returns true with a multi-line message in log when the current UTC time of day falls outside
    /// the enabled custom windows; otherwise returns false with an empty log. When the schedule
    /// feature is turned off, nothing is blocked.
    /// </summary>
    public static bool CustomScheduleIsBlocked(out string log)
    {
        if (!SettingsManager.Options.AllowTradingBySchedule)
        {
            log = string.Empty;
            return false;
        }

        var utcNow = DateTime.UtcNow;

        // When both schedules are enabled and fully set, they are handled together here and the
        // method returns from inside this block. If either flag is off or any time is null,
        // control falls through to the single-schedule checks below.
        if (SettingsManager.Options.UseCustomSchedule1
            && SettingsManager.Options.UseCustomSchedule2
            && SettingsManager.Options.StartCustomTime1 != null
            && SettingsManager.Options.EndCustomTime1 != null
            && SettingsManager.Options.StartCustomTime2 != null
            && SettingsManager.Options.EndCustomTime2 != null
           )
        {
            // The non-short-circuit & evaluates both windows, and the result is true only when now
            // is outside both of them. Being inside either window allows trading. For example,
            // with windows 08:00–12:00 and 14:00–18:00, a current time of 13:00 is outside both,
            // so trading is blocked. At 15:00 it is inside the second window, so it is allowed.
            var range1 = IsOutsideRange(SettingsManager.Options.StartCustomTime1.Value.TimeOfDay, SettingsManager.Options.EndCustomTime1.Value.TimeOfDay,
                                        utcNow.TimeOfDay) &
                         IsOutsideRange(SettingsManager.Options.StartCustomTime2.Value.TimeOfDay, SettingsManager.Options.EndCustomTime2.Value.TimeOfDay,
                                        utcNow.TimeOfDay);

            if (range1)
            {
                // Only the TimeOfDay part of each stored DateTime is shown and compared, so the
                // stored date is ignored. The current UTC time is formatted as hours and minutes.
                log = @$"{UIResources.lblCustomScheduleBlocked}
{@$"{UIResources.lblStart}  1 - "} {SettingsManager.Options.StartCustomTime1.Value.TimeOfDay}
{@$"{UIResources.lblEnd}    1 - "} {SettingsManager.Options.EndCustomTime1.Value.TimeOfDay}
{@$"{UIResources.lblStart}  2 - "} {SettingsManager.Options.StartCustomTime2.Value.TimeOfDay}
{@$"{UIResources.lblEnd}    2 - "} {SettingsManager.Options.EndCustomTime2.Value.TimeOfDay}
{@$"{UIResources.lblCurrentUTC}"} {utcNow.TimeOfDay.ToString(@"hh\:mm")}";

                return true;
            }

            log = string.Empty;
            return false;
        }

        // Schedule 1 on its own. This check is also reached when both flags are set but one of the
        // four times is null. In that case schedule 1 is tested first, and if it blocks, schedule
        // 2 is never considered.
        if (SettingsManager.Options.UseCustomSchedule1
            && SettingsManager.Options.StartCustomTime1 != null
            && SettingsManager.Options.EndCustomTime1 != null
            && IsOutsideRange(
                              SettingsManager.Options.StartCustomTime1.Value.TimeOfDay,
                              SettingsManager.Options.EndCustomTime1.Value.TimeOfDay,
                              utcNow.TimeOfDay
                             ))
        {
            log = @$"{UIResources.lblCustomScheduleBlocked}
{@$"{UIResources.lblStart} 1 - "} {SettingsManager.Options.StartCustomTime1.Value.TimeOfDay}
{@$"{UIResources.lblEnd}   1 - "} {SettingsManager.Options.EndCustomTime1.Value.TimeOfDay}
{@$"{UIResources.lblCurrentUTC}"} {utcNow.TimeOfDay.ToString(@"hh\:mm")}";

            return true;
        }

        // Schedule 2 on its own, reached only when schedule 1 did not block or was not usable.
        if (SettingsManager.Options.UseCustomSchedule2
            && SettingsManager.Options.StartCustomTime2 != null
            && SettingsManager.Options.EndCustomTime2 != null
            && IsOutsideRange(
                              SettingsManager.Options.StartCustomTime2.Value.TimeOfDay,
                              SettingsManager.Options.EndCustomTime2.Value.TimeOfDay,
                              utcNow.TimeOfDay
                             ))
        {
            log = @$"{UIResources.lblCustomScheduleBlocked}
{@$"{UIResources.lblStart} 2 - "} {SettingsManager.Options.StartCustomTime2.Value.TimeOfDay}
{@$"{UIResources.lblEnd}   2 - "} {SettingsManager.Options.EndCustomTime2.Value.TimeOfDay}
{@$"{UIResources.lblCurrentUTC}"} {utcNow.TimeOfDay.ToString(@"hh\:mm")}";

            return true;
        }

        log = string.Empty;
        return false;
    }

    /// <summary>
    /// Returns true when today's relevant events fall inside an enabled "before" window (the event
    /// is still ahead) or an enabled "after" window (the event has just passed). The matching
    /// events are returned in before and after for the caller to report.
    /// </summary>
    public static bool EconomicCalendarIsBlocked(ForexItem item, out EconomicCalendarModel[]? before, out EconomicCalendarModel[]? after)
    {
        if (!SettingsManager.Options.UseLowImpact
            && !SettingsManager.Options.UseMediumImpact
            && !SettingsManager.Options.UseHighImpact)
        {
            before = null;
            after  = null;
            return false;
        }

        // Refreshes the cached calendar at most once per UTC day on success. A failed or empty
        // load leaves UpdateNeeded true, so the next call tries again.
        if (UpdateNeeded())
        {
            LoadEconomicCalendar();
        }

        var list = new List<EconomicCalendarModel>();

        var utcNow = DateTime.UtcNow;

        // Keeps events dated on the current UTC day that involve either currency of the pair. An
        // event just after midnight on the next UTC day is therefore not seen, even if it is only
        // minutes away.
        var fiveMinutes = SettingsManager.Options.EconomicCalendarList
                                         .Where(x => x.Date         != null
                                                     && x.Date.Value.Date == DateTime.UtcNow.Date
                                                     && (x.Currency == item.SymbolQuote || x.Currency == item.SymbolBase))
                                         .ToArray();

        // Only impact levels that are switched on contribute events. Each event can match at most
        // one level, so no event is added twice.
        if (SettingsManager.Options.UseLowImpact) list.AddRange(fiveMinutes.Where(x => x.EconomicImpact == EconomicImpact.Low));

        if (SettingsManager.Options.UseMediumImpact) list.AddRange(fiveMinutes.Where(x => x.EconomicImpact == EconomicImpact.Medium));

        if (SettingsManager.Options.UseHighImpact) list.AddRange(fiveMinutes.Where(x => x.EconomicImpact == EconomicImpact.High));

        if (list.Count == 0)
        {
            before = null;
            after  = null;
            return false;
        }

        // Keeps events that are still ahead and within the level's "before" minutes, provided that
        // level's before-flag is set. For example, a High event at 14:30 with now at 14:10 and
        // BeforeEconomicMinHigh = 30 gives diff = 20, and 0 < 20 ≤ 30, so it is kept. An event at
        // exactly now has diff 0 and is excluded.
        before = list.Where(a =>
                            {
                                if (a.Date != null)
                                {
                                    if (SettingsManager.Options.UseLowImpact && a.EconomicImpact == EconomicImpact.Low)
                                    {
                                        var diff = a.Date.Value - utcNow;
                                        if (diff.TotalMinutes <= SettingsManager.Options.BeforeEconomicMinLow && diff.TotalMinutes > 0 &&
                                            SettingsManager.Options.UseLowBefore
                                           ) return true;
                                    }

                                    if (SettingsManager.Options.UseMediumImpact && a.EconomicImpact == EconomicImpact.Medium)
                                    {
                                        var diff = a.Date.Value - utcNow;
                                        if (diff.TotalMinutes <= SettingsManager.Options.BeforeEconomicMinMedium && diff.TotalMinutes > 0 &&
                                            SettingsManager.Options.UseMediumBefore
                                           ) return true;
                                    }

                                    if (SettingsManager.Options.UseHighImpact && a.EconomicImpact == EconomicImpact.High)
                                    {
                                        var diff = a.Date.Value - utcNow;
                                        if (diff.TotalMinutes <= SettingsManager.Options.BeforeEconomicMinHigh && diff.TotalMinutes > 0 &&
                                            SettingsManager.Options.UseHighBefore)
                                            return true;
                                    }
                                }

                                return false;
                            })
                   .ToArray();

        // Mirror of the before filter, with the difference reversed: keeps events that passed at
        // most AfterEconomicMin{level} minutes ago. For example, an event at 14:00 with now at
        // 14:12 and a limit of 15 gives diff = 12, so it is kept.
        after = list.Where(a =>
                           {
                               if (a.Date != null)
                               {
                                   if (SettingsManager.Options.UseLowImpact && a.EconomicImpact == EconomicImpact.Low)
                                   {
                                       var diff = utcNow - a.Date.Value;
                                       if (diff.TotalMinutes <= SettingsManager.Options.AfterEconomicMinLow
                                           && diff.TotalMinutes > 0
                                           && SettingsManager.Options.UseLowAfter
                                          )
                                           return true;
                                   }

                                   if (SettingsManager.Options.UseMediumImpact && a.EconomicImpact == EconomicImpact.Medium)
                                   {
                                       var diff = utcNow - a.Date.Value;
                                       if (diff.TotalMinutes <= SettingsManager.Options.AfterEconomicMinMedium
                                           && diff.TotalMinutes > 0
                                           && SettingsManager.Options.UseMediumAfter
                                          )
                                           return true;
                                   }

                                   if (SettingsManager.Options.UseHighImpact && a.EconomicImpact == EconomicImpact.High)
                                   {
                                       var diff = utcNow - a.Date.Value;
                                       if (diff.TotalMinutes <= SettingsManager.Options.AfterEconomicMinHigh
                                           && diff.TotalMinutes > 0
                                           && SettingsManager.Options.UseHighAfter
                                          )
                                           return true;
                                   }
                               }

                               return false;
                           })
                  .ToArray();

        // On no match, before is reset to null, while after is left as the empty array built
        // above.
        if (before.Length == 0 && after.Length == 0)
        {
            before = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fetches the calendar from the server. It returns silently if either stored credential is
    /// missing.
    /// </summary>
    public static void LoadEconomicCalendar()
    {
        if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out var license))
        {
            return;
        }

        if (!CredentialManager.TryGetPassword(Const.APP_ID, out var appId))
        {
            return;
        }

        var r = RequestServerManager.GetEconomicCalendar(new LicenseModel
                                                         {
                                                             License = license,
                                                             AppID   = appId
                                                         }
                                                        );

        // On a server error, the message is logged and the existing cached list and last-check
        // date are left unchanged.
        if (r.Result.Result != Result.Ok)
        {
            Logger.Log("LoadEconomicCalendar error " + r.Result.ErrorMessage);
            return;
        }

        // Replaces the whole cached list and stamps today's UTC date (time part dropped), then
        // persists the settings. UpdateNeeded compares against this date.
        SettingsManager.Options.EconomicCalendarList = r.Result.Data?.ToList();
        SettingsManager.Options.LastCheckEconomicCalendar = DateTime.UtcNow.Date;

        SettingsManager.SaveSettings();
    }

    /// <summary>
    /// Same selection as the "before" part of EconomicCalendarIsBlocked, but with the separate
    /// Stopper minute limits and Stopper flags, and with no "after" window. Returns true when at
    /// least one upcoming event of an enabled level is within its stopper lead time.
    /// </summary>
    public static bool ShouldStopTrade(ForexItem item, out EconomicCalendarModel[]? before)
    {
        if (!SettingsManager.Options.UseLowImpact
            && !SettingsManager.Options.UseMediumImpact
            && !SettingsManager.Options.UseHighImpact)
        {
            before = null;
            return false;
        }

        if (UpdateNeeded())
        {
            LoadEconomicCalendar();
        }

        var list = new List<EconomicCalendarModel>();

        var utcNow = DateTime.UtcNow;

        var today = SettingsManager.Options.EconomicCalendarList
                                   .Where(a => a.Date != null
                                               && a.Date.Value.Date == DateTime.UtcNow.Date
                                               && (a.Currency == item.SymbolQuote || a.Currency == item.SymbolBase))
                                   .ToArray();

        if (SettingsManager.Options.UseLowImpact) list.AddRange(today.Where(x => x.EconomicImpact == EconomicImpact.Low));

        if (SettingsManager.Options.UseMediumImpact) list.AddRange(today.Where(x => x.EconomicImpact == EconomicImpact.Medium));

        if (SettingsManager.Options.UseHighImpact) list.AddRange(today.Where(x => x.EconomicImpact == EconomicImpact.High));

        if (list.Count == 0)
        {
            before = null;
            return false;
        }

        // For example, with BeforeEconomicMinMediumStopper = 60 and UseMediumBeforeStopper set, a
        // Medium event 45 minutes ahead is kept. The same event 75 minutes ahead, or one already
        // past, is not.
        before = list.Where(a =>
                            {
                                if (a.Date != null)
                                {
                                    if (SettingsManager.Options.UseLowImpact && a.EconomicImpact == EconomicImpact.Low)
                                    {
                                        var diff = a.Date.Value - utcNow;
                                        if (diff.TotalMinutes <= SettingsManager.Options.BeforeEconomicMinLowStopper && diff.TotalMinutes > 0 && SettingsManager.Options.UseLowBeforeStopper
                                           ) return true;
                                    }

                                    if (SettingsManager.Options.UseMediumImpact && a.EconomicImpact == EconomicImpact.Medium)
                                    {
                                        var diff = a.Date.Value - utcNow;
                                        if (diff.TotalMinutes <= SettingsManager.Options.BeforeEconomicMinMediumStopper && diff.TotalMinutes > 0 && SettingsManager.Options.UseMediumBeforeStopper
                                           ) return true;
                                    }

                                    if (SettingsManager.Options.UseHighImpact && a.EconomicImpact == EconomicImpact.High)
                                    {
                                        var diff = a.Date.Value - utcNow;
                                        if (diff.TotalMinutes <= SettingsManager.Options.BeforeEconomicMinHighStopper && diff.TotalMinutes > 0 && SettingsManager.Options.UseHighBeforeStopper
                                           ) return true;
                                    }
                                }

                                return false;
                            })
                   .ToArray();

        if (before.Length == 0)
        {
            before = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when nothing has ever been fetched, when the cached list is empty, or when the last
    /// successful fetch was on an earlier UTC date. An empty server response therefore triggers a
    /// new fetch on every check.
    /// </summary>
    public static bool UpdateNeeded()
    {
        if (SettingsManager.Options.LastCheckEconomicCalendar == null
            || SettingsManager.Options.EconomicCalendarList.Count == 0) return true;
        if (SettingsManager.Options.LastCheckEconomicCalendar.Value.Date != DateTime.UtcNow.Date) return true;

        return false;
    }

    /// <summary>
    /// Returns true when current is not strictly inside the window from start to end. Both
    /// boundaries count as outside.
    /// </summary>
    private static bool IsOutsideRange(TimeSpan start, TimeSpan end, TimeSpan current)
    {
        // A start later than end describes a window that wraps past midnight. For example, with
        // start 22:00 and end 06:00, a current time of 12:00 satisfies 12:00 ≥ 06:00 and 12:00 ≤
        // 22:00, so it is outside. A current time of 23:00 is inside.
        if (start > end)
        {
            return current >= end && current <= start;
        }

        // For an ordinary window such as 08:00–17:00, 12:00 is inside, while 08:00 and 17:00
        // themselves are outside. When start equals end, every time satisfies one of the two
        // comparisons, so the result is always true.
        if (current <= start || current >= end)
        {
            return true;
        }

        return false;
    }
}
