/*
 * Records dated disconnections for a host and server pair so that callers can count how many fell
 * on a given calendar day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MetatraderApi.Model
{
    public class BadHostModel
    {
        public string Host { get; set; }
        public string Server { get; set; }

        public List<DateTime> DisconnectionCount;

        public bool IsFlaggedBad { get; set; } = false;

        public int GetCount(DateTime dateTime)
        {
            // Only the date parts are compared, so entries at 09:00 and 17:00 today plus one from
            // yesterday give 2 for any time today.
            var count = DisconnectionCount.Count(a => a.Date == dateTime.Date);
            return count;
        }

        public BadHostModel(string host, string server)
        {
            Host = host;
            Server = server;
            // Seeding the list with the current time means a new model already counts one
            // disconnection for today.
            DisconnectionCount = new List<DateTime>() { DateTime.Now };

        }

    }
}
