/*
 * Groups arrays of link strings and of global and per-user ratings. The getters return the stored
 * arrays themselves, so editing their elements changes this object.
 */
namespace RestClientBotty
{
    public class PremiumLinks
    {
        private string[] _Links;
        private RatingPremium[] _GlobalRating;
        private RatingPremium[] _UserRating;
        public string[] Links
        {
            get { return _Links; }
            set { _Links = value; }
        }
        public RatingPremium[] GlobalRating
        {
            get { return _GlobalRating; }
            set { _GlobalRating = value; }
        }
        public RatingPremium[] UserRating
        {
            get { return _UserRating; }
            set { _UserRating = value; }
        }
    }
}
