/*
 * Carries an account's expiration date and a portal link string; an unset date reads as
 * DateTime.MinValue and an unset link reads as null.
 */
using System;

namespace RestClientBotty.Model
{
    public class MyAccountModel
    {
        private DateTime _ExpirationDate;
        private string _CustomerPortalLink;
        public DateTime ExpirationDate
        {
            get { return _ExpirationDate; }
            set { _ExpirationDate = value; }
        }
        public string CustomerPortalLink
        {
            get { return _CustomerPortalLink; }
            set { _CustomerPortalLink = value; }
        }
    }
}
