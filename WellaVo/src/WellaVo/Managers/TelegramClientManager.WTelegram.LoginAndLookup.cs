/*
 * Logs the Telegram client in by phone number and maps the outcome to an authorization state and a
 * message, and fetches one message by chat id and message id. If the first login attempt throws
 * anything other than an RpcException, the client is reset and reinitialised and the login is
 * tried once more. A successful login records the phone number and subscribes the update handlers.
 * The message lookup first finds the chat by id in the dialog list, then requests the message and
 * wraps the result.
 */
using WellaVo.Models.Interface;
using WellaVo.Models;
using WellaVo.Utils.Logger;
using RestClientBotty;
using Newtonsoft.Json;
using TL;
using TelegramWrapper.MessageProviders;
using TelegramWrapper.Model;
using Telegram.Bot;
using Telegram.Bot.Types.Enums;
using WellaVo.Api.Responses;
using WellaVo.Utils;
using WellaVo.Managers.Body;
using static System.Net.Mime.MediaTypeNames;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Resources;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    public static async Task<(AuthorizationStateBotty type, string message)> LoginClient(string phoneNumber)
    {
        // Holds the string Login returns; null or empty counts as a finished login, and any other
        // value counts as a next step or an error code.
        string? ok = null;
        bool NowArrived = false;
        try
        {
            Logger.Log("Login..");
            try
            {
                var what = await TelegramClientApi.Login(phoneNumber);
                ok = what;
            }
            catch (RpcException wtEx)
            {
                // An RPC error on the first attempt is returned at once with no retry, with the
                // "RPC error " prefix replaced by the exception's X value as text.
                return (AuthorizationStateBotty.Error, wtEx.Message.Replace("RPC error ", wtEx.X.ToString()));
            }
            catch
            {
                // Any other exception only flags the retry; the second attempt is not wrapped
                // here, so its exceptions reach the outer catches.
                NowArrived = true;
            }
            if (NowArrived)
            {
                Logger.Log("Second try..");
                ResetClient();
                FirstInit();
                var what = await TelegramClientApi.Login(phoneNumber);
                ok = what;
            }

            if (string.IsNullOrEmpty(ok))
            {
                await Task.Run(() => Ex());
                Phone = TelegramClientApi.User.phone;
                // Removing each handler before adding it keeps it subscribed once when login runs
                // again.
                TelegramClientApi.OnUpdates -= Client_OnUpdate;
                TelegramClientApi.OnUpdates += Client_OnUpdate;
                TelegramClientApi.OnOther -= Client_OnOther;
                TelegramClientApi.OnOther += Client_OnOther;
                QRCodeDispose();
                return (AuthorizationStateBotty.Connected, string.Empty);
            }
            if (ok == "verification_code")
            {
                // The callback is told with true that a code must now be entered.
                LoginWithCodeFunc?.Invoke(true);
                return (AuthorizationStateBotty.My_Code, string.Empty);
            }
            // USER_NOT_FOUND gives Error with an empty message, while an unlisted code is returned
            // as the message itself.
            switch (ok)
            {
                case "USER_NOT_FOUND":
                    return (AuthorizationStateBotty.Error, string.Empty);
                case "PHONE_NUMBER_INVALID":
                    return (AuthorizationStateBotty.Code_Issues, string.Empty);
                case "EMAIL_UNCONFIRMED":
                    return (AuthorizationStateBotty.Error, Bot.Resources.UIResources.EmailNotSupported);
                default:
                    return (AuthorizationStateBotty.Error, ok);
            }
        }
        catch (RpcException wtEx)
        {
            return (AuthorizationStateBotty.Error, wtEx.Message.Replace("RPC error ", wtEx.X.ToString()));
        }
        catch (Exception ex)
        {
            return (AuthorizationStateBotty.Error, ex.Message);
        }
    }

    public static async Task<TelegramWrapper.Model.IMessage> GetLastMessageById(long chatId, long messageId)
    {
        var api = TelegramClientApi;
        var messages = (await api.GetMessages(await GetChatByIdInput(chatId), new InputMessageID() { id = (int)messageId })).Messages;
        api = default;
        // With no message returned, fist is null and is passed to FromMessage as-is.
        var fist = messages?.FirstOrDefault();
        return TelegramWrapper.Model.IMessage.FromMessage(fist);
    }

    private static async Task<(ChatBase[] GroupsAndSupergroups, User[] Users)> GetAllGroupsExceptChannelWithUsers(int offsetId = 0, int limit = 120)
    {
        var chats = await GetDialogs(null, offsetId, limit);
        // Keeps every non-Channel chat and any Channel whose IsChannel is false, so only Channel
        // entries with IsChannel true are dropped.
        var groups = chats.chats.Values.Where(v => v is not Channel or { IsChannel: false }).ToArray();
        var users = chats.users.Values.ToArray();
        return (groups, users);
    }

    /// <summary>
    /// Searches only what one GetDialogs call with offset 0 and limit 120 returns; with no matching
    /// id the result is null.
    /// </summary>
    private static async Task<ChatBase?> GetChatByIdInput(long id) => (await GetAllGroupsExceptChannelWithUsers()).GroupsAndSupergroups.FirstOrDefault(x => x.ID == id);
}
