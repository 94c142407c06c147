using System;
using System.Linq;
using System.Threading.Tasks;
using WellaVo.Model;
using WellaVo.Settings;
using TelegramWrapper.Model;
using System.Text.RegularExpressions;
using Logger = WellaVo.Managers.Logger;

namespace WellaVo.Managers
{
    public static partial class BotFatherManager
    {
        private enum BotFatherStep
        {
            ContactBotFather,
            BotFatherReady,
            BotCreationRequested,
            BotNameRequested,
            BotNameSent,
            BotUsernameRequested,
            BotUsernameSent,
            BotDescriptionRequested,
            BotDescriptionSent,
            Failed
        }

        private const int BotFatherId = 93372553;

        private static readonly string ContactBotFatherMessage;
        private static readonly string MessageBotName;
        private static readonly string MessageBotUserName;
        private static readonly string MessageBotDescription;
        private static string _botFatherApiKey;
        private static IChat _botChat;
        private static string _botName;
        private static string _botUserName;
        /// <summary>
        /// Tracks the conversation's progress; TryCreateBot always resets it to ContactBotFather
        /// before sending the first message.
        /// </summary>
        private static BotFatherStep _botFatherStep = BotFatherStep.ContactBotFather;
        /// <summary>
        /// Completed by OnBotFatherMessage as the conversation with BotFather moves on;
        /// TryCreateBot replaces it on every call, so only the latest call is ever completed.
        /// </summary>
        private static TaskCompletionSource<Result> _taskCompletionSource;

        public static async Task<Result> TryCreateBot()
        {
            // Reset to ensure it is a clean state
            _taskCompletionSource = new TaskCompletionSource<Result>();

            // Ensure only one handler exists
            TelegramClientManager.OnClientReceivedBotFatherMessage -= OnBotFatherMessage;
            TelegramClientManager.OnClientReceivedBotFatherMessage += OnBotFatherMessage;

            // Just in case, subscribe also to regular message
            TelegramClientManager.OnClientReceivedMessage -= OnBotFatherMessage;
            TelegramClientManager.OnClientReceivedMessage += OnBotFatherMessage;

            _botFatherStep = BotFatherStep.ContactBotFather;

            IChat botFatherChat = await TelegramClientManager.TelegramClientApi.GetPublicChatByName("BotFather");

            Logger.Log($"Sent message to BotFather: {botFatherChat.ChatId}");

            await TelegramClientManager.TelegramClientApi.SendBotFatherMessage(BotFatherId, ContactBotFatherMessage);

            Logger.Log("Waiting for BotFather");

            // Wait until completion or exception
            Result result = await _taskCompletionSource.Task;

            // Cleanup delegates
            TelegramClientManager.OnClientReceivedMessage -= OnBotFatherMessage;
            TelegramClientManager.OnClientReceivedBotFatherMessage -= OnBotFatherMessage;

            // Store new bot options
            if (result.Success)
            {
                // Saves the bot to settings
                TelegramBot myBot = new TelegramBot
                {
                    BotName = _botName,
                    BotSurname = _botUserName,
                    APIKey = _botFatherApiKey,
                    BotChat = _botChat
                };

                SettingsManager.Options.Bot = myBot;
                SettingsManager.SaveSettings();

                // Set only after the new bot has been saved; a failed result leaves this flag and
                // the stored settings unchanged.
                TelegramClientManager.FirstLoadingFinished = true;
            }

            return result;
        }

        /// <summary>
        /// The step machine: each text BotFather sends in its chat answers the last message sent to it.
        /// It asks for the bot's name, then its user name, then sends the token; any other answer is a
        /// refusal that ends the attempt.
        /// </summary>
        private static async void OnBotFatherMessage(IMessage message, bool recovered)
        {
            if (message == null || recovered || message.ChatID != BotFatherId || message.FromID != BotFatherId || string.IsNullOrEmpty(message.Message))
                return;

            string text = message.Message;
            try
            {
                switch (_botFatherStep)
                {
                    case BotFatherStep.ContactBotFather:
                        if (!text.Contains("name", StringComparison.OrdinalIgnoreCase))
                        {
                            Fail(text);
                            return;
                        }
                        _botName = MessageBotName;
                        // The step moves on before sending, so an answer arriving during the send finds it.
                        _botFatherStep = BotFatherStep.BotNameSent;
                        await TelegramClientManager.TelegramClientApi.SendBotFatherMessage(BotFatherId, _botName);
                        break;

                    case BotFatherStep.BotNameSent:
                        if (!text.Contains("username", StringComparison.OrdinalIgnoreCase))
                        {
                            Fail(text);
                            return;
                        }
                        // A user name starts with a letter and ends in "bot".
                        _botUserName = "trading_" + GetRandomAlphanumericString(8) + "_bot";
                        _botFatherStep = BotFatherStep.BotUsernameSent;
                        await TelegramClientManager.TelegramClientApi.SendBotFatherMessage(BotFatherId, _botUserName);
                        break;

                    case BotFatherStep.BotUsernameSent:
                        // The token is "<bot id>:<secret>".
                        Match token = Regex.Match(text, @"(\d+):[\w-]{30,}");
                        if (!token.Success)
                        {
                            Fail(text);
                            return;
                        }
                        _botFatherStep = BotFatherStep.BotFatherReady;
                        _botFatherApiKey = token.Value;
                        // The user and the bot talk in a group of their own: its chat id is the same for both.
                        _botChat = await TelegramClientManager.TelegramClientApi.CreateBotGroup(long.Parse(token.Groups[1].Value), _botName);
                        _taskCompletionSource?.TrySetResult(Result.FromSucces());
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
                _botFatherStep = BotFatherStep.Failed;
                _taskCompletionSource?.TrySetResult(Result.FromException(e));
            }
        }

        private static void Fail(string reason)
        {
            Logger.Log($"BotFather refused at step {_botFatherStep}: {reason}");
            _botFatherStep = BotFatherStep.Failed;
            _taskCompletionSource?.TrySetResult(Result.FromErrorMessage(reason));
        }

        /// <summary>
        /// Each character is drawn from 36 lowercase letters and digits, so length 8 gives 36^8
        /// possible strings.
        /// </summary>
        private static string GetRandomAlphanumericString(int length)
        {
            const string chars = "qwertyuiopasdfghjklzxcvbnm1234567890";
            Random random = new Random();
            return new string(Enumerable.Range(0, length).Select(_ => chars[random.Next(0, chars.Length)]).ToArray());
        }


        /// <summary>
        /// Fills the readonly message texts before any member of the class is first used.
        /// </summary>
        static BotFatherManager()
        {
            ContactBotFatherMessage = @"/newbot";
            MessageBotName = @"A Trading Bot";
            MessageBotUserName = @"/setname";
            MessageBotDescription = @"/setdescription";
        }
    }
}
