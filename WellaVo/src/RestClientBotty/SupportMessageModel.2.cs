/*
 * Carries a support message's sender, username and text, plus attachment bytes and name.
 */
namespace RestClientBotty
{
    public class SupportMessageModel
    {
        public string MailFrom { get; set; }
        public string Username { get; set; }
        public string Message { get; set; }
        public byte[] Bytes { get; set; }
        public string AttachmentName { get; set; }
    }
}
