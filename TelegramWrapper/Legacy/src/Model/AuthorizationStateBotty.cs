/*
 * Lists the login steps and end states a session can report.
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
        Closed
    }
}
