/*
 * Holds account data: a DateTime expiration date and a portal link string.
 */
using System;

namespace RestClientBotty.Model
{
    public class MyAccountModel
    {
        public DateTime ExpirationDate { get; set; }
        public string CustomerPortalLink { get; set; }
    }
}
