/*
 * Records the disconnections of a host on a server as a list of timestamps, starting with the
 * construction time. GetCount tells how many of them fall on a given calendar day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MetatraderApi.Model;

public class BadHostModel
{
    public string Host { get; set; }
    public List<DateTime> DisconnectionCount;
    public string Server { get; set; }
    public bool IsFlaggedBad { get; set; }

    /// <summary>
    /// Only the date parts are compared, so a disconnection at any time of day counts.
    /// </summary>
    public int GetCount(DateTime dateTime)
    {
        return DisconnectionCount.Count(date => date.Date == dateTime.Date);
    }

    public BadHostModel(string host, string server)
    {
        Host = host;
        Server = server;
        DisconnectionCount = new List<DateTime>
        {
            DateTime.Now
        };
    }
}
