using TelegramWrapper.Model;

namespace WellaVo.Model
{
    /// <summary>
    /// Plain holder for the bot account's settings. Nothing is checked or required here.
    /// </summary>
    public class TelegramBot
    {
        /// <summary>
        /// Apikey del bot
        /// </summary>
        public string APIKey { get; set; }

        /// <summary>
        /// Chat del bot
        /// </summary>
        public IChat BotChat { get; set; }

        /// <summary>
        /// Nombre del bot
        /// </summary>
        public string BotName { get; set; }

        /// <summary>
        /// Surname del bot
        /// </summary>
        public string BotSurname { get; set; }

    }
}
