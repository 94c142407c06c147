/*
 * Pairs a LicenseModel with a ForexItemLotModel in one object; both are stored as references,
 * start as null and are not checked.
 */
namespace RestClientBotty
{
    public class MyBotForexItemLotModel
    {
        private LicenseModel _License;
        private ForexItemLotModel _ForexLotModel;
        public LicenseModel License
        {
            get { return _License; }
            set { _License = value; }
        }
        public ForexItemLotModel ForexLotModel
        {
            get { return _ForexLotModel; }
            set { _ForexLotModel = value; }
        }
    }
}
