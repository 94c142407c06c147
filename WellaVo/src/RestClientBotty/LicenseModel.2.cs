/*
 * Holds one license record as settable properties: identifiers, contact strings, premium and
 * subscription state, a broker and usage dates. Apart from LicenseID, which is initialized to 0,
 * every property starts at its type's default value.
 */
using RestClientBotty.Enums;
using System;
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class LicenseModel
    {
        public int LicenseID { get; set; } = 0;
        public string License { get; set; } 
        public string AppID { get; set; } 
        public string Email { get; set; } 
        public string Username { get; set; }
        public string Lock { get; set; }
        public string IsTelverex { get; set; }
        public string CustomerID { get; set; }
        public string TransactionID { get; set; }
        public string AffiliateID { get; set; }
        public bool IsPremium { get; set; }
        /// <summary>
        /// The DateTime properties have no initializer, so an unset one equals DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime LastUsage { get; set; }
        public DateTime BuyDate { get; set; }
        public SubscriptionType SubscriptionType { get; set; }
        public DateTime ExpirationDate { get; set; }
        public BrokerPremium Broker { get; set; }
        public string LastUsageBroker { get; set; }
    }
}
