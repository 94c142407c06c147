using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using RestClientBotty;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel;
/// <summary>
/// View model for the MainWindow
/// </summary>
public partial class MainWindowViewModel : INotifyPropertyChanged
{
    #region Private Methods

    /// <summary>
    /// Load all the events
    /// </summary>
    private async Task LoadEventAsync()
    {
        TelegramClientManager.SendMessage(TextChat, SettingsManager.Options.Bot.BotChat.ChatId);
        // LoadEvents is marshalled to the main thread because it runs after an await.
        await ThreadManager.InvokeOnMainThreadAsync(SendChat);
    }

    /// <summary>
    /// Method called when starting the application
    /// </summary>
    private void DoForexWork()
    {
        // Holding HistoricalLock keeps other writers out of the message list between the prune and
        // the save.
        lock (HistoricalLock)
        {
            // Records older than 11 hours are dropped. ToList copies the matches first, so
            // removing from MessageIdList inside the loop does not change the sequence being
            // enumerated.
            foreach (var telegramHistoric in SettingsManager.Historical.MessageIdList.Where(a => (DateTime.UtcNow - a.Datetime).TotalHours > 11.0).ToList())
            {
                SettingsManager.Historical.MessageIdList.Remove(telegramHistoric);
            }
            SettingsManager.SaveHistorical();
        }
        if (UpdateManager.IsUpdateAvailable(out TelverexUpdateModel model))
        {
            UIManager.ShowUpdateWindowAvailableModal(model);
        }
    }

    /// <summary>
    /// Execute before any functions in PreRequirementFunctions
    /// </summary>
    private static void PreRequirementFunctionCheck()
    {
        var task = Task.Run(WellaVo.Managers.MetaTraderManager.KeepMetatraderAlive);
        // Waits at most 20 seconds for the keep-alive task. Blocking on Result stalls the calling
        // thread for that time, and on timeout the task keeps running in the background; only a
        // log entry is written.
        if (Task.WhenAny(task,
                Task.Delay(TimeSpan.FromSeconds(20))).Result == task) return;
        Logger.Log("Could not connect to Metatrader in time");
    }

    /// <summary>
    /// Execute after any functions in PostRequirementFunctions have succeeded
    /// </summary>
    private void PostRequirementFunctionCheck()
    {
        // ReSharper disable once InvertIf
        if (UpdateManager.IsUpdateAvailable(out TelverexUpdateModel model))
        {
            UIManager.ShowUpdateWindowAvailableModal(model);
        }
    }

    /// <summary>
    /// Call the ExportHistoricToCSV method
    /// </summary>
    private void ExportHistoricToCSV()
    {
        // Nothing is exported when the list is empty.
        if (HistoricList.Count == 0)
            return;

        // ReSharper disable once PossibleInvalidCastExceptionInForeachLoop
        MiscHelper.ExportHistoricToCSV(HistoricalSourceCollection.Cast<ForexItemViewModel>().Select(a => a.GetForexitem()));
    }

    /// <summary>
    /// Execute the SendMessageCommand
    /// </summary>
    private void SendMessageCommand()
    {
        UIManager.ShowSendMessageToSupport(null);
    }

    /// <summary>
    /// Toggle the status display
    /// </summary>
    private void ShowHideConsoleCommand()
    {
        ShowStatus = !ShowStatus;
    }

    /// <summary>
    /// Show the Settings
    /// </summary>
    private void OpenSettingsCommand()
    {
        UIManager.ShowSettingsWindowModal();
        // The Telegram connection is re-established after the settings modal closes, presumably so
        // changed bot settings take effect. Running it on a worker thread avoids blocking the UI.
        Task.Run(() => TelegramClientManager.PreConnectionTelegram().Wait());
    }

    /// <summary>
    /// Store a conversation in the historical and save it
    /// </summary>
    /// <param name="item"></param>
    private void SaveConversation(ConversationItem item)
    {
        SettingsManager.Historical.ConversationHistorical.Add(item);
        SettingsManager.SaveHistorical();
    }

    /// <summary>
    /// Add the new chat to the chat list
    /// </summary>
    /// <param name="pictureSource"></param>
    /// <param name="chat"></param>
    private void SendFirstMessageNewChat(string pictureSource, IChat chat)
    {
        // The new chat starts with default risk and not-found action, zero numeric values and null
        // optional fields.
        TelegramChatViewModelsList.Add(new TelegramChatViewModel(
            new TelegramChat(chat.ChatId, chat.Title, pictureSource, default(ChannelTradeRisk), 0, 0, null, false, null, default(NotFoundAction)),
            null, null, true, false));
    }

    #endregion
}
