/*
 * Bundles a message text with the license it belongs to and a set of per-message options, all
 * stored unchecked in private fields behind get/set properties.
 */
namespace RestClientBotty
{
    public class MessageModel
    {
        /// <summary>
        /// Holds a reference to the LicenseModel instance, so a change made through either
        /// reference is seen by both; it is null until set.
        /// </summary>
        private LicenseModel _License;
        private string _Message;
        /// <summary>
        /// Starts at the enum member with value 0 until assigned.
        /// </summary>
        private NotFoundAction _NotFoundAction;
        private bool _UseSmartPendingOrders;
        private bool _IsSyntheticBroker;
        private string _ChannelName;
        /// <summary>
        /// The two take-profit flags are independent booleans that both default to false, and
        /// nothing here stops both from being true at once.
        /// </summary>
        private bool _AlwaysTakeLastTP;
        private bool _ReplaceTP3ByLastTP;
        private bool _IsBotty;
        public LicenseModel License
        {
            get { return _License; }
            set { _License = value; }
        }
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        public NotFoundAction NotFoundAction
        {
            get { return _NotFoundAction; }
            set { _NotFoundAction = value; }
        }
        public bool UseSmartPendingOrders
        {
            get { return _UseSmartPendingOrders; }
            set { _UseSmartPendingOrders = value; }
        }
        public bool IsSyntheticBroker
        {
            get { return _IsSyntheticBroker; }
            set { _IsSyntheticBroker = value; }
        }
        public string ChannelName
        {
            get { return _ChannelName; }
            set { _ChannelName = value; }
        }
        public bool AlwaysTakeLastTP
        {
            get { return _AlwaysTakeLastTP; }
            set { _AlwaysTakeLastTP = value; }
        }
        public bool ReplaceTP3ByLastTP
        {
            get { return _ReplaceTP3ByLastTP; }
            set { _ReplaceTP3ByLastTP = value; }
        }
        public bool IsBotty
        {
            get { return _IsBotty; }
            set { _IsBotty = value; }
        }
    }
}
