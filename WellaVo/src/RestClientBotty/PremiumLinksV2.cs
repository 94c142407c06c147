/*
 * Single-value form of PremiumLinks: one link string, a channel ID, and one global and one user
 * RatingPremium in place of arrays. Each rating is held by reference and is null until assigned.
 */
namespace RestClientBotty
{
    public class PremiumLinksV2
    {
        private string _Links;
        private long _ChannelID;
        private RatingPremium _GlobalRating;
        private RatingPremium _UserRating;
        public string Links
        {
            get { return _Links; }
            set { _Links = value; }
        }
        public long ChannelID
        {
            get { return _ChannelID; }
            set { _ChannelID = value; }
        }
        public RatingPremium GlobalRating
        {
            get { return _GlobalRating; }
            set { _GlobalRating = value; }
        }
        public RatingPremium UserRating
        {
            get { return _UserRating; }
            set { _UserRating = value; }
        }
    }
}
