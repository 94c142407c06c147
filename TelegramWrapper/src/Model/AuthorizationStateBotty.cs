/*
 * Names six authorization stages, from phone-number entry through code and password to connected,
 * error or closed.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Telegram.Td.Api;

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
