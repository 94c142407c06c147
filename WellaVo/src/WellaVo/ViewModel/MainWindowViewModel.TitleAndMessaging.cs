/*
 * Builds the window title from the configured broker name or the trading account's company name,
 * and sends text to a Telegram chat after adding it to the history list.
 */
using System.ComponentModel;
using Bot.Resources;
using WellaVo.Model;
using WellaVo.Settings;
using MetatraderApi;
using WellaVo.Managers;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
    public async Task SetWindowTitle(bool isCalledFromMethod = false)
    {
        var brokerName = WellaVo.Settings.SettingsManager.Options.BrokerName;
        // A blank or whitespace-only setting counts as unset.
        if (string.IsNullOrWhiteSpace(brokerName))
            brokerName = MetatraderApi.MetaTraderManager.AccountCompanyName();
        Title = UIResources.TitleDefault + " - " + brokerName;
    }

    public async Task Sendmessagetousers(string message, long chatId, long messageId = 0)
    {
        // The message is recorded before the send is awaited, so it stays in history even if
        // sending throws.
        AddToHistoricList(message, true);
        await TelegramBotManager.SendTextMessageAsync(chatId, message);
    }
}
