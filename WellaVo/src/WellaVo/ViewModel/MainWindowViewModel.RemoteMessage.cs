using System.ComponentModel;
using System.Threading.Tasks;
using WellaVo.Managers;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region My Methods

        #region Sync

        /// <summary>
        /// Process the remote message
        /// </summary>
        /// <param name="message">Command message received</param>
        /// <param name="chatId">The chat id to interract with</param>
        /// <returns></returns>
        private async Task ProcessMessage(string message, long chatId)
        {
            // The command is shown in the conversation first; if that throws, nothing is sent.
            AddToHistoricList(message, true);

            // The unchanged command text goes back to the chat.
            await TelegramBotManager.SendTextMessageAsync(chatId, message);
        }

        #endregion

        #endregion
    }
}
