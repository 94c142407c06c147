/*
 * Describes an available update: its version text, download link and an optional changelog.
 */
namespace RestClientBotty
{
    public class BottyUpdateModel
    {
        public string? Changelog { get; set; }

        public string Link { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Parses Version again on each call, so null or malformed version text throws here.
        /// </summary>
        public System.Version GetVersion() => new(this.Version);
    }
}
