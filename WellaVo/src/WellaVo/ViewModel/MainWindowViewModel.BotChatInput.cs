/*
 * Part of the main window view model that handles bot chat input: it queues trade or
 * Telegram-channel send tasks, posts chat text, and starts a background task. Every chat path
 * first checks whether a bot chat is configured in the settings options. Without one, text is
 * written to the historic list instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backs SendToMyMetatrader; the setter raises the change notification on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        private bool _sendToMyMetatrader;
        /// <summary>
        /// Starts as null, so the first non-null action type always passes the repeat check in
        /// AddMessageText.
        /// </summary>
        private string _lastActionTypeSelected;

        #region Properties

        public bool SendToMyMetatrader
        {
            get=>_sendToMyMetatrader;
            set
            {
                _sendToMyMetatrader = value;
                OnPropertyChanged(nameof(SendToMyMetatrader));
            }
        }

        #endregion

        #region Methods

        private void ActionsOnAction()
        {
            UpdateOrderDynamic();
        }

        /// <summary>
        /// The task is created unstarted, so the caller must start or run the collected tasks.
        /// </summary>
        private void AddActionTask(ref List<Task> fillingTasks, bool sendToTelegramChannel)
        {
            fillingTasks.Add(sendToTelegramChannel
                ? new Task(SendMessageToTelegramChannel)
                : new Task(SendTrade));
        }

        private void ShowBotChatState()
        {
            var botChat = SettingsManager.Options.Bot?.BotChat;
            var conditionPass = botChat != null;
            if (conditionPass)
            {
                Task.Run(LoadEventAsync);
            }
            else
            {
                AddToHistoricList(TextChat, false);
                // The message chosen depends on whether the Telegram client is connected.
                AddToHistoricList(TelegramClientManager.IsConnected
                    ? UIResources.lblBottyNotLinkForTheMomentPleaseConnectYourTelegramAccountAndSetup
                    : UIResources.lblYourTelegramAccountIsNotConnected, true);
                // Cleared only after its text has been copied into the historic list.
                TextChat = string.Empty;
            }
        }

        private void AddMessageText(string actionTypeSelected)
        {
            // Repeats are dropped: selecting the same type twice in a row posts only once.
            if (actionTypeSelected == _lastActionTypeSelected)
            {
                return;
            }

            _lastActionTypeSelected = actionTypeSelected;
            var botChat = SettingsManager.Options.Bot?.BotChat;
            if (botChat == null)
            {
                AddToHistoricList(actionTypeSelected, true);
            }
            else
            {
                // Blocks the calling thread until sending finishes.
                Sendmessagetousers(actionTypeSelected, BotChatId, 0).Wait();
            }
        }

        private void StartBackgroundTask()
        {
            Task.Run(startMetatraderTask);
        }

        #endregion
    }
}
