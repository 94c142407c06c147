/*
 * Carries a license key, an email, a subscription type and a broker as plain settable values.
 */
namespace RestClientBotty
{
    public class PremiumModel
    {
        /// <summary>
        /// Unlike LicenseModel, the license here is a bare string rather than a nested
        /// LicenseModel, and both enum fields start at their zero value.
        /// </summary>
        private string _License;
        private string _Email;
        private SubscriptionType _SubType;
        private RestClientBotty.Enums.BrokerPremium _Broker;
        public string License
        {
            get { return _License; }
            set { _License = value; }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        public SubscriptionType SubType
        {
            get { return _SubType; }
            set { _SubType = value; }
        }
        public RestClientBotty.Enums.BrokerPremium Broker
        {
            get { return _Broker; }
            set { _Broker = value; }
        }
    }
}
