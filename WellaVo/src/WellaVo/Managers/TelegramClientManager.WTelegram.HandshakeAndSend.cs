/*
 * Sends a test message to the configured bot chat and reports whether the shared tcsMessage source
 * completes within ten seconds. It also holds thin wrappers that send text or unblock a peer
 * through TelegramClientApi, with sends bounded by SendTimeout.
 */
using WellaVo.Model;
using TelegramWrapper.Model;
using WellaVo.Settings;
using TL;
using WTelegram;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    public static async Task<bool> TellBottyHello() // Returns whether the test message came back in time
    {
        bool isSuccess;

        try
        {
            // Waits two seconds before anything else; FirstLoadingFinished is still set in the
            // finally block, including on the IsDalnoVel early return.
            await Task.Delay(2000);

            if (LicenseManager.IsDalnoVel)
            {
                return true;
            }

            // Cleared to null on both outcomes below, but an exception leaves it set.
            tcsMessage = new TaskCompletionSource<bool>();

            // Falls back to chat id 0 when Bot or BotChat is null.
            await TelegramBotManager.SendTextMessageAsync(SettingsManager.Options.Bot?.BotChat?.ChatId ?? 0, AnalyticsManager.GenerateBotTest());

            Task task = tcsMessage.Task;

            // WhenAny returns whichever task finishes first; only completion counts here, not the
            // bool the source carries.
            if (task == await Task.WhenAny(task, Task.Delay(10000)))
            {
                tcsMessage = null;

                isSuccess = true;
            }
            else
            {
                tcsMessage = null;

                isSuccess = false;
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);

            isSuccess = false;
        }
        finally
        {
            FirstLoadingFinished = true;
        }

        return isSuccess;
    }

    public static async Task<IMessage?> SendTextMessageAsync(long chatId, string text)
    {
        // WaitAsync throws TimeoutException after SendTimeout without cancelling the underlying
        // send.
        var message = await TelegramClientApi.SendMessageAsync(await GetChat(chatId), text, null, 0).WaitAsync(SendTimeout);

        return IMessage.FromMessage(message);
    }

    public static async Task SendTextMessageAsync(InputPeer inputPeer, string text)
    {
        await TelegramClientApi.SendMessageAsync(inputPeer, text).WaitAsync(SendTimeout);
    }

    public static async Task UnblockUserAsync(InputPeer peer)
    {
        await TelegramClientApi.Contacts_Unblock(peer);
    }
}
