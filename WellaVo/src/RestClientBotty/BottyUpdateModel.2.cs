/*
 * Carries an update's changelog, link and version string, and parses the version on request.
 */
using System;

namespace RestClientBotty
{
    public class BottyUpdateModel
    {
        /// <summary>
        /// Parses on every call. A null or badly formed Version throws.
        /// </summary>
        public Version GetVersion()
        {
            return new Version(Version);
        }

        public string Changelog { get; set; }
        public string Link { get; set; }
        
        public string Version { get; set; }
    }
}
