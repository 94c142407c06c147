/*
 * States of a Telegram sign-in flow: phone number, code, password, QR code or email, then
 * connected, error or closed.
 */
namespace TelegramWrapper.Model
{
    public enum AuthorizationStateBotty
    {
        PhoneNumber,
        Code,
        Password,
        Connected,
        Error,
        Closed,
        QRCode,
        Email
    }
}
