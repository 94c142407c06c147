/*
 * Carries a message text together with its license, channel name and processing options.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class MessageModel
    {
        public LicenseModel License { get; set; }
        public string Message { get; set; }
        public NotFoundAction NotFoundAction { get; set; }
        /// <summary>
        /// UseSmartPendingOrders has no initializer, so like the flags below it starts false.
        /// </summary>
        public bool UseSmartPendingOrders { get; set; }
        public bool IsSyntheticBroker { get; set; } = false;
        public string ChannelName { get; set; }
        public bool AlwaysTakeLastTP { get; set; } = false;
        public bool ReplaceTP3ByLastTP { get; set; } = false;
        public bool IsBotty { get; set; } = false;
    }
}
