/*
 * Looks up chats and channels by ID, reads a channel's message history, turns invite links into
 * chat link models with locally stored photos, and resolves usernames. The lookup shares the
 * static fields _channels, _arechannelslaoded and _failedchannels: the full dialog list is loaded
 * once, single lookups are appended to it, and IDs still missing after a full load are remembered
 * so later calls return null at once.
 */
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Constans;
using WellaVo.Settings;
using WellaVo.WPF;
using WellaVo.WPF.Windows.ImportCsLogin;
using MahApps.Metro.IconPacks;
using Microsoft.Extensions.Logging;
using MongoDB.Bson;
using Newtonsoft.Json.Linq;
using RestClientBotty;
using Rebex.Licensing;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Principal;
using TelegramWrapper.Model;
using TelegramWrapperTest.Model;
using TL;
using TrendFilterManager;
using WinFormsApp1.Common;
using WinFormsApp1.TelegramWrapper.TelegramResources;
using WTelegram;
using static System.Net.Mime.MediaTypeNames;
using static WTelegram.Client;
using File = System.IO.File;

namespace WellaVo.Managers {
  public static partial class TelegramClientManager {
    /// <summary>
    /// Tries three sources in order: the cached list, a one-time full dialog load, then a single-ID
    /// query whose result is added to the cache.
    /// </summary>
    public static async Task<ChatBase> GetTelegramDialogAsync(long channelId) {
      var channel = _channels?.FirstOrDefault(r => r.ID == channelId);
      if (channel is Channel || channel is Chat) {
        return channel;
      }

      // Known misses end here without any network call.
      if (_failedchannels.Contains(channelId)) {
        return null;
      }

      // A failed load is only logged, so the flag stays false and the next call tries the full
      // load again.
      if (!_arechannelslaoded) {
        try {
          var dialogs = await GetAllChatsAsync();
          _channels = dialogs.Item1;
          _arechannelslaoded = true;
        } catch (Exception ex) {
          Logger.Log("Couldn't read dialogs:" + ex.Message);
        }

        channel = _channels?.FirstOrDefault(r => r.ID == channelId);
        if (channel is Channel || channel is Chat) {
          return channel;
        }
      }

      var ch = await GetChannelByIdAsync(channelId);
      if (ch is Channel || ch is Chat) {
        _channels = (_channels ?? Array.Empty<ChatBase>()).Append(ch).ToArray();
        return ch;
      }

      // An ID is marked as failed only once the full list has loaded, so misses during an
      // unsuccessful load are retried later.
      if (_arechannelslaoded) {
        _failedchannels.Add(channelId);
      }

      return null;
    }

    public static async Task<List<IMessage>> GetMessagesByChannelIdAsync(long channelID) {
      // WaitAsync throws a TimeoutException if the history call outlasts _historyTimeout.
      var messages = await TelegramClientApi.Messages_GetHistory(await GetTelegramDialogAsync(channelID)).WaitAsync(_historyTimeout);

      var newMessages = new List<IMessage>();
      foreach (var message in messages.Messages) {
        try {
          // A message that fails conversion is logged and skipped, so the list can be shorter than
          // the history.
          newMessages.Add(IMessage.FromMessage(message, false));
        } catch (Exception ex) {
          Logger.Log(ex);
        }
      }

      return newMessages;
    }

    public static async Task<IChatLink?> GetNessesaryChatData(string chatLink) {
      // The last path segment with its plus signs removed is used as the invite hash, so "+abc"
      // becomes "abc".
      var hash = new Uri(chatLink).Segments.Last().Replace("+", string.Empty);
      var chatInfo = await TelegramClientApi.Messages_CheckChatInvite(hash);
      // A chat the account has already joined is handled below; any other result that is not a
      // ChatInvite gives null.
      if (chatInfo is not ChatInviteAlready) {
        if (chatInfo is not ChatInvite invite) {
          return null;
        }

        var photo = invite.photo as Photo;

        var chatLinkModel = new IChatLink {
          InvitationLink = chatLink,
          Title = invite.title,
        };

        if (photo != null) {
          var path = Path.Combine(SettingsManager.TelegramFolderPath, invite.photo.ID.ToString(CultureInfo.InvariantCulture) + ".jpg");
          chatLinkModel.Photo = new IPhoto { ID = invite.photo.ID, LocalPath = path };
          // The photo is downloaded again if the file is missing or IsCorruptedImage returns true;
          // FileMode.Create truncates any existing file.
          if (!File.Exists(path) || IsCorruptedImage(path)) {
            using var fileStreamPhoto = new FileStream(path, FileMode.Create, FileAccess.Write);
            await TelegramClientApi.DownloadFileAsync(photo, fileStreamPhoto);
          }
        }

        return chatLinkModel;
      }

      // Here the account is already in the chat, so its ID is known and its profile photo is used.
      var inviteAlready = chatInfo as ChatInviteAlready;
      var chatModel = new IChatLink {
        InvitationLink = chatLink,
        Title = inviteAlready.chat.Title,
        ChatId = inviteAlready.chat.ID
      };

      if (inviteAlready.chat.Photo != null) {
        var path = Path.Combine(SettingsManager.TelegramFolderPath, inviteAlready.chat.Photo.photo_id.ToString(CultureInfo.InvariantCulture) + ".jpg");
        chatModel.Photo = new IPhoto { ID = inviteAlready.chat.Photo.photo_id, LocalPath = path };

        if (!File.Exists(path) || IsCorruptedImage(path)) {
          using var fileStreamPhoto = new FileStream(path, FileMode.Create, FileAccess.Write);
          await TelegramClientApi.DownloadProfilePhotoAsync(inviteAlready.chat, fileStreamPhoto);
        }
      }

      return chatModel;
    }

    public static async Task<InputPeer?> GetInputPeerFromPeer(string peerLink) {
      var res = await TelegramClientApi.Contacts_ResolveUsername(peerLink);
      return res;
    }
  }
}
