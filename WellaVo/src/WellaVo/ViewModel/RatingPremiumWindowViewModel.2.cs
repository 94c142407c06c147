/*
 * Lets the user pick a star rating from 0 to 5 for a chat, or for a premium channel entry, and
 * post it to the backend. The constructor seeds the selection from the chat's stored rating and
 * picks the button caption. The send command posts the rating on a background task using stored
 * license credentials, then reports the outcome through the dialog coordinator. On success it
 * invokes OnCloseWindows, which the caller must set for the window to close.
 */
using WellaVo.Managers;
using WellaVo.Utils;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using WellaVo.Command;
using System.Linq;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
    public class RatingPremiumWindowViewModel: INotifyPropertyChanged
    {
        private readonly IChatLink m_ChatLink;

        private readonly IDialogCoordinator m_Instance;

        private readonly PremiumLinksV2 m_Link;

        private ICommand SendCommand_;
        private string SendString_;
        /// <summary>
        /// Holds the stored rating only when it was 1 to 5, otherwise stays 0; Send compares
        /// against it to skip unchanged ratings.
        /// </summary>
        private readonly double intialRating;
        private double SelectedValue_;
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<double> ListStarts { get; set; }

        public Action OnCloseWindows { get; internal set; }

        public double SelectedValue
        {
            get => SelectedValue_;
            set
            {
                SelectedValue_ = value;
                OnPropertyChanged(nameof(SelectedValue));
            }
        }
        public ICommand SendCommand
        {
            get
            {
                if (SendCommand_ == null)
                {
                    // Created once on first read, so every binding gets the same command instance.
                    SendCommand_ = new CommandHandler(() => Send());
                }
                return SendCommand_;
            }
        }
        public string SendString
        {
            get { return SendString_; }
            set
            {
                SendString_ = value;
                OnPropertyChanged(nameof(SendString));
            }
        }

        public RatingPremiumWindowViewModel(IDialogCoordinator instance, IChatLink chatLink)
        {
            ListStarts = new ObservableCollection<double>() { 0, 1, 2, 3, 4, 5 };
            m_Instance = instance;
            m_ChatLink = chatLink;
            // FirstOrDefault returns 0 when the stored rating is not one of 0 to 5, so such a
            // rating is treated as no earlier rating.
            SelectedValue = ListStarts.FirstOrDefault(a => a == m_ChatLink.UserRating);
            // Zero means no earlier rating. Example: a stored rating of 3 gives the edit caption
            // and sets intialRating to 3, while 2.5 maps to 0, giving the send caption with 4
            // stars preselected.
            var isValue = SelectedValue == 0;
            SendString = (SelectedValue == 0) ? Bot.Resources.UIResources.butSend : Bot.Resources.UIResources.butEdit;
            if (isValue)
                SelectedValue = 4;
            else
                intialRating = SelectedValue;
        }

        /// <summary>
        /// Rates a premium channel of the backend's list: the rating goes to that entry's channel.
        /// </summary>
        public RatingPremiumWindowViewModel(IDialogCoordinator instance, IChatLink chatLink, PremiumLinksV2 link) : this(instance, chatLink)
        {
            m_Link = link;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Send()
        {
            // No request is made for zero stars or an unchanged rating, for example a stored 3
            // sent again as 3.
            if (SelectedValue == 0 || SelectedValue == intialRating)
                return;

            // Truncation loses nothing because the options in ListStarts are whole numbers.
            var rating = (int)SelectedValue;
            Task.Run(async () => 
            {
                // If either credential is missing, the request is dropped without any dialog.
                if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out string license) || !CredentialManager.TryGetPassword(Const.APP_ID, out string appId))
                    return;
                // Blocking on Result here ties up the pool thread, not the UI thread.
                var entity = RequestServerManager.PostBottyPremiumRating(new RatingPremium() 
                {
                    ChannelID = m_Link?.ChannelID ?? m_ChatLink.ChatId,
                    RatingAverage = rating,
                    License = new LicenseModel()
                    {
                        License = license,
                        AppID = appId,
                    }
                }).Result;

                // On failure the server's error message is shown and the window stays open.
                if (entity.Result != Result.Ok)
                {
                    await m_Instance.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, entity.ErrorMessage);
                    return;
                }

                await m_Instance.ShowMessageAsync(this, Bot.Resources.UIResources.lblSuccess, Bot.Resources.UIResources.lblRatingSentWithSuccess);
                OnCloseWindows?.Invoke();
            });
        }
    }
}
