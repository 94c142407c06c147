/*
 * Holds one license record as a mutable bag of properties. Each property is a plain get/set
 * wrapper over its own private field with no checks, so any value is stored as given, including
 * null strings and unset dates. Other models in this namespace embed an instance of it to carry
 * license data next to their own fields.
 */
using System;

namespace RestClientBotty
{
    public class LicenseModel
    {
        /// <summary>
        /// Defaults to 0 until assigned, and nothing here keeps it unique or positive.
        /// </summary>
        private int _LicenseID;
        private string _License;
        private string _AppID;
        private string _Email;
        private string _Username;
        private string _Lock;
        /// <summary>
        /// Stored as a string rather than a bool like the two flags below, so callers must agree on
        /// its text form.
        /// </summary>
        private string _IsTelverex;
        private string _CustomerID;
        private string _TransactionID;
        private string _AffiliateID;
        private bool _IsPremium;
        private bool _IsDalnoVel;
        /// <summary>
        /// Unset DateTime fields hold DateTime.MinValue. Their Kind is whatever the assigned value
        /// carries, because no conversion to UTC or local time happens here.
        /// </summary>
        private DateTime _LastUsage;
        private DateTime _BuyDate;
        /// <summary>
        /// An unset enum field holds the value whose underlying number is 0, whether or not the
        /// enum names such a member.
        /// </summary>
        private SubscriptionType _SubscriptionType;
        private DateTime _ExpirationDate;
        private RestClientBotty.Enums.BrokerPremium _Broker;
        /// <summary>
        /// A plain string kept apart from the typed Broker enum above; nothing here keeps the two
        /// consistent.
        /// </summary>
        private string _LastUsageBroker;
        public int LicenseID
        {
            get { return _LicenseID; }
            set { _LicenseID = value; }
        }
        public string License
        {
            get { return _License; }
            set { _License = value; }
        }
        public string AppID
        {
            get { return _AppID; }
            set { _AppID = value; }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }
        public string Lock
        {
            get { return _Lock; }
            set { _Lock = value; }
        }
        public string IsTelverex
        {
            get { return _IsTelverex; }
            set { _IsTelverex = value; }
        }
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        public string TransactionID
        {
            get { return _TransactionID; }
            set { _TransactionID = value; }
        }
        public string AffiliateID
        {
            get { return _AffiliateID; }
            set { _AffiliateID = value; }
        }
        public bool IsPremium
        {
            get { return _IsPremium; }
            set { _IsPremium = value; }
        }
        public bool IsDalnoVel
        {
            get { return _IsDalnoVel; }
            set { _IsDalnoVel = value; }
        }
        public DateTime LastUsage
        {
            get { return _LastUsage; }
            set { _LastUsage = value; }
        }
        public DateTime BuyDate
        {
            get { return _BuyDate; }
            set { _BuyDate = value; }
        }
        public SubscriptionType SubscriptionType
        {
            get { return _SubscriptionType; }
            set { _SubscriptionType = value; }
        }
        public DateTime ExpirationDate
        {
            get { return _ExpirationDate; }
            set { _ExpirationDate = value; }
        }
        public RestClientBotty.Enums.BrokerPremium Broker
        {
            get { return _Broker; }
            set { _Broker = value; }
        }
        public string LastUsageBroker
        {
            get { return _LastUsageBroker; }
            set { _LastUsageBroker = value; }
        }
    }
}
