/*
 * Groups a license string, an email, a subscription type and a broker value into one settable
 * record.
 */
using RestClientBotty.Enums;

namespace RestClientBotty
{
    public class PremiumModel
    {
        public string License { get; set; }
        public string Email { get; set; }
        public SubscriptionType SubType { get; set; }
        public BrokerPremium Broker { get; set; }
    }
}
