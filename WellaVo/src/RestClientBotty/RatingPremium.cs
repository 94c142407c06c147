/*
 * Describes a rating for one channel through an average, a count, a user ID and an optional
 * LicenseModel.
 */
namespace RestClientBotty
{
    public class RatingPremium
    {
        private long _ChannelID;
        /// <summary>
        /// The average and the count are set independently: nothing here recomputes the average
        /// when the count changes, and nothing rejects a count of 0 paired with a nonzero average.
        /// </summary>
        private double _RatingAverage;
        private int _RatingCount;
        private int _UserID;
        private LicenseModel _License;
        public long ChannelID
        {
            get { return _ChannelID; }
            set { _ChannelID = value; }
        }
        public double RatingAverage
        {
            get { return _RatingAverage; }
            set { _RatingAverage = value; }
        }
        public int RatingCount
        {
            get { return _RatingCount; }
            set { _RatingCount = value; }
        }
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        public LicenseModel License
        {
            get { return _License; }
            set { _License = value; }
        }
    }
}
