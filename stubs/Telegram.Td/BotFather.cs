// Stands in for Telegram's BotFather (user "BotFather"), as the account of the TDLib stand-in talks to it in their
// private chat: "/newbot", then the bot's name, then its user name; it answers with the new bot's token.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telegram.Td
{
    internal sealed class BotFather
    {
        internal const long UserId = 93372553;
        internal const string Username = "BotFather";
        private const string TokenChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_-";

        private enum Step { Command, Name, Username }

        private readonly Random random = new Random();
        private Step step;
        private string name;
        private long lastBotId = 7000000000;

        /// <summary>The bots made, by user name (case ignored): their user id and token.</summary>
        internal Dictionary<string, (long Id, string Token)> Bots { get; } = new Dictionary<string, (long, string)>(StringComparer.OrdinalIgnoreCase);

        internal bool Made(long userId) => Bots.Values.Any(b => b.Id == userId);

        /// <summary>BotFather's answer to a text of the user; isTaken tells whether a user name is already someone's.</summary>
        internal string Answer(string text, Func<string, bool> isTaken)
        {
            text = text.Trim();
            if (text == "/newbot")
            {
                step = Step.Name;
                return "Alright, a new bot. How are we going to call it? Please send me its name.";
            }
            switch (step)
            {
                case Step.Name:
                    name = text;
                    step = Step.Username;
                    return "Good. Now send me a username for the bot. It must end in \"bot\", like tetris_bot or TetrisBot.";
                case Step.Username:
                    var username = text.TrimStart('@');
                    if (!username.EndsWith("bot", StringComparison.OrdinalIgnoreCase))
                    {
                        return "Sorry, the username must end in \"bot\". Please try another one.";
                    }
                    if (isTaken(username) || Bots.ContainsKey(username))
                    {
                        return "Sorry, this username is already taken. Please try another one.";
                    }
                    long id = ++lastBotId;
                    string token = id + ":" + new string(Enumerable.Range(0, 35).Select(_ => TokenChars[random.Next(TokenChars.Length)]).ToArray());
                    Bots[username] = (id, token);
                    step = Step.Command;
                    return $"Done! Congratulations on your new bot {name}. You will find it at t.me/{username}.\n\n"
                        + $"Use this token to access the HTTP API:\n{token}\nKeep your token secure.";
                default:
                    return "Unrecognized command. Send /newbot to create a new bot.";
            }
        }
    }
}
