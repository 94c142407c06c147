/*
 * Wraps a chat link for data binding. It exposes the link's title, invitation link and rating
 * figures as display strings, a picture that falls back to a generated avatar, and a command that
 * opens a modal rating window. Only the picture raises change notifications; rating values are
 * read from the link on every get. When a rating is confirmed, premium data is reloaded through
 * the injected service.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using Newtonsoft.Json;
using RestClientIxtario;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media;
using RestClientBotty;
using TelegramWrapper.Model;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    public class TelegramChatLinkViewModel : INotifyPropertyChanged
    {
        public readonly IChatLink telegramChatLink;
        public readonly IPremium premiumService;
        private ImageSource chatPicture;
        private ICommand rateChannelCommand;
        private PremiumLinksV2 premiumLinks;

        public TelegramChatLinkViewModel(IChatLink telegramChatLink, string? imageSource, IPremium premiumService, PremiumLinksV2 links)
        {
            // Must be assigned before ChatPicture is set, because a null picture makes the setter
            // build an avatar from Name, which reads this link's title.
            this.telegramChatLink = telegramChatLink;
            this.premiumService = premiumService;
            premiumLinks = links;
            try
            {
                // Any conversion failure is swallowed, and the picture falls back to the avatar.
                ChatPicture = imageSource != null ? ImageManager.Convert(imageSource) : null;
            }
            catch
            {
                ChatPicture = null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ImageSource ChatPicture
        {
            get
            {
                return chatPicture;
            }

            set
            {
                if (value == null)
                {
                    // The avatar is built from the chat title at size 24.
                    chatPicture = ImageManager.GetAvatarImage(Name, 24);
                }
                else
                {
                    chatPicture = value;
                }
                OnPropertyChanged(nameof(ChatPicture));
            }
        }

        public double GlobalRating
        {
            get
            {
                return telegramChatLink.GlobalRating;
            }
        }

        public string GlobalRatingString
        {
            get
            {
                // Rounds to one decimal, so 4.26 shows as 4.3 after the label. The number is
                // formatted with the current culture.
                return UIResources.lblRating + ": " + Math.Round(telegramChatLink.GlobalRating, 1).ToString();
            }
        }

        public string Link
        {
            get
            {
                return telegramChatLink.InvitationLink;
            }
        }

        public string Name
        {
            get
            {
                return this.telegramChatLink.Title;
            }
        }

        public ICommand RateChannelCommand
        {
            get
            {
                // Created on first access and reused after that.
                return rateChannelCommand ??= new CommandHandler(() =>
                RateChannel());
            }
        }

        public string RatingCount
        {
            get
            {
                return UIResources.lblRatingCount + ": " + telegramChatLink.RatingCount;
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local so it can't become null between the check and the
            // call.
            PropertyChangedEventHandler? handler = this.PropertyChanged;
            if (handler == null)
                return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void RateChannel()
        {
            var ret = UIManager.ShowRatingPremiumWindowModal(telegramChatLink, premiumLinks);
            // Only a true result reloads premium data. Any other result does nothing.
            if(ret == true)
            {
                premiumService.LoadPremium();
                return;
            }
        }
    }
}
