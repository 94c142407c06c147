/*
 * Wraps an IChatLink for WPF data binding, exposing its title, invitation link, rating and rating
 * count as display values, plus a chat picture and a rate command. The constructor converts the
 * given image source with ImageManager. If there is no source or the conversion fails, the
 * ChatPicture setter falls back to an avatar built from the chat title. Only ChatPicture raises
 * PropertyChanged; the other properties read straight from the wrapped link on each access.
 */
namespace WellaVo.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Bot.Resources;
    using WellaVo.Command;
    using WellaVo.Managers;
    using WellaVo.Model.Interface;
    using System.Windows.Media;
    using TelegramWrapper.Model;

    public partial class TelegramChatLinkViewModel : INotifyPropertyChanged
    {
        public readonly IChatLink telegramChatLink;
        public readonly IPremium premiumService;

        private ImageSource _chatPicture;
        private ICommand _rateChannelCommand;

        public TelegramChatLinkViewModel(IChatLink telegramChatLink, string imageSource, IPremium premiumService)
        {
            // Must be assigned before ChatPicture is set, because the avatar fallback reads Name
            // from the wrapped link.
            this.telegramChatLink = telegramChatLink;
            this.premiumService = premiumService;

            // A failed conversion is swallowed and passed to the setter as null, so the avatar
            // fallback still applies.
            try
            {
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
            get => _chatPicture;
            set
            {
                // Null is never kept: it is replaced by an avatar generated from the chat title.
                if (value != null)
                    _chatPicture = value;
                else
                    _chatPicture = ImageManager.GetAvatarImage(this.Name, 24);

                OnPropertyChanged();
            }
        }

        public double GlobalRating
        {
            get => telegramChatLink.GlobalRating;
        }

        public string GlobalRatingString
        {
            // Rounded to four decimals, so a rating of 3.14159 shows as 3.1416 after the label.
            get => UIResources.lblRating + ": " + Math.Round(telegramChatLink.GlobalRating, 4).ToString();
        }

        public string Link
        {
            get => telegramChatLink.InvitationLink;
        }

        public string Name
        {
            get => telegramChatLink.Title;
        }

        public ICommand RateChannelCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                if (_rateChannelCommand == null)
                {
                    _rateChannelCommand = new CommandHandler(() => this.Rate());
                }
                return _rateChannelCommand;
            }
        }

        public string RatingCount
        {
            get => UIResources.lblRatingCount + ": " + telegramChatLink.RatingCount.ToString();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged is null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Rating is done by opening the chat link.
        /// </summary>
        private void Rate() => this.OpenLink();
    }
}
