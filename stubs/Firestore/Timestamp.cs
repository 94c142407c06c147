// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): a point in time, stored in a
// document file as {"timestampValue": "<ISO 8601 UTC>"}.
using System;

namespace Google.Cloud.Firestore
{
    public readonly struct Timestamp
    {
        private readonly DateTime _utc;

        internal Timestamp(DateTime utc)
        {
            _utc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
        }

        public static Timestamp GetCurrentTimestamp()
        {
            return new Timestamp(DateTime.UtcNow);
        }

        /// <summary>The time as a UTC DateTime.</summary>
        public DateTime ToDateTime()
        {
            return _utc;
        }
    }
}
