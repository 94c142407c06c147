/*
 * Pairs a channel ID, held as long, and an int user ID with a rating average, count and license.
 */
namespace RestClientBotty
{
    public class RatingPremium
    {
        public long ChannelID { get; set; }
        public double RatingAverage { get; set; }
        public int RatingCount { get; set; }
        public int UserID { get; set; }
        public LicenseModel License { get; set; }
}
}
