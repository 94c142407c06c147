/*
 * Holds a support message with a sender address, a username, the text, and an optional attachment
 * given as raw bytes plus a name.
 */
namespace RestClientBotty
{
    public class SupportMessageModel
    {
        private string _MailFrom;
        private string _Username;
        private string _Message;
        /// <summary>
        /// The getter hands back the same byte array that was set, so changing its contents
        /// afterwards changes the stored attachment.
        /// </summary>
        private byte[] _Bytes;
        private string _AttachmentName;
        public string MailFrom
        {
            get { return _MailFrom; }
            set { _MailFrom = value; }
        }
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        public byte[] Bytes
        {
            get { return _Bytes; }
            set { _Bytes = value; }
        }
        public string AttachmentName
        {
            get { return _AttachmentName; }
            set { _AttachmentName = value; }
        }
    }
}
