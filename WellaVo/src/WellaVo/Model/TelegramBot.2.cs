/*
 * Groups a bot's API key, chat object and optional name parts.
 */
using TelegramWrapper.Model;

namespace WellaVo.Model;

public class TelegramBot
{
    public string APIKey { get; set; }

    public IChat BotChat { get; set; }

    public string? BotName { get; set; }

    public string? BotSurname { get; set; }
}
