/*
 * Lets the user pick a rating for a premium link and post it to the server. The constructor fills
 * ListStarts, preselects the value matching the chat link's UserRating and picks the button
 * caption. SendCommand runs Send, which skips unchanged selections, then reads two stored
 * credentials on a background task and posts the rating for the link's channel. It shows a success
 * or error dialog, and on success it calls OnCloseWindows.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Utils;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
    public class RatingPremiumWindowViewModel : INotifyPropertyChanged
    {
        private readonly IChatLink _chatLink;

        private readonly IDialogCoordinator _dialogCoordinator;

        private ICommand _sendCommand;

        private string _sendString;

        /// <summary>
        /// Rating preselected at construction, which Send treats as unchanged; it keeps the default
        /// 0 when the constructor takes the other branch.
        /// </summary>
        private readonly double _initialValue;

        private PremiumLinksV2 _link;

        /// <inheritdoc cref="M:System.ComponentModel.INotifyPropertyChanged.PropertyChanged" />
        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<double> _listStarts;

        private Action _onCloseWindows;

        public ObservableCollection<double> ListStarts
        {
            get
            {
                return _listStarts;
            }
            set
            {
                _listStarts = value;
            }
        }

        /// <summary>
        /// Raised after the server accepts a rating; only code in the same assembly can assign it.
        /// </summary>
        public Action OnCloseWindows
        {
            get
            {
                return _onCloseWindows;
            }
            internal set
            {
                _onCloseWindows = value;
            }
        }

        private double _selectedValue;

        public double SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                _selectedValue = value;
                OnPropertyChanged(StatusBarItem.WNDT("WNDT", 40919));
            }
        }

        public RatingPremiumWindowViewModel(IDialogCoordinator instance, IChatLink chatLink, PremiumLinksV2 link)
        {
            _dialogCoordinator = instance;
            _link = link;
            ListStarts = new ObservableCollection<double>
            {
                StatusBarItem.WNDT("WNDT", 1), StatusBarItem.WNDT("WNDT", 12), StatusBarItem.WNDT("WNDT", 13), StatusBarItem.WNDT("WNDT", 14), StatusBarItem.WNDT("WNDT", 9)
            };
            // FirstOrDefault yields 0, the default for double, when UserRating equals none of the
            // candidates.
            SelectedValue = ListStarts.FirstOrDefault((double it) => it == chatLink.UserRating);
            _chatLink = chatLink;
            // Uses the same comparison as the branch below, so the caption and the initial value
            // agree on whether the link counts as already rated.
            SendString = ((SelectedValue == StatusBarItem.WNDT("WNDT", 0)) ? Bot.Resources.UIResources.butSend : Bot.Resources.UIResources.butEdit);
            if (SelectedValue == StatusBarItem.WNDT("WNDT", 0))
            {
                SelectedValue = StatusBarItem.WNDT("WNDT", 9);
            }
            else
            {
                _initialValue = SelectedValue;
            }
        }

        /// <summary>
        /// Created on first access and cached, so every read returns the same command instance.
        /// </summary>
        public ICommand SendCommand
        {
            get
            {
                return _sendCommand ?? (_sendCommand = new CommandHandler(delegate
                {
                    Send();
                }));
            }
        }

        public string SendString
        {
            get
            {
                return _sendString;
            }
            set
            {
                _sendString = value;
                OnPropertyChanged(StatusBarItem.WNDT("WNDT", 40929));
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local before the null check stops a subscriber removed on
            // another thread from making the invoke a null call.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
            {
                return;
            }
            propertyChangedEventHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Send()
        {
            // No request is made when the selection equals the value the constructor tests
            // against.
            if (SelectedValue == StatusBarItem.WNDT("WNDT", 0))
            {
                return;
            }

            if (SelectedValue == _initialValue)
            {
                return;
            }

            // The cast truncates toward zero, so a candidate of 4.5 would be posted as 4.
            int rating = (int)(this.SelectedValue);
            // Send returns at once, and the request, the dialogs and the close callback all run
            // inside this task.
            Task.Run(async delegate
            {
                // Both credentials must be found; if either lookup fails, the task ends without a
                // request or a dialog.
                if (CredentialManager.TryGetPassword(Const.LICENSE_ID, out string password))
                {
                    if (CredentialManager.TryGetPassword(Const.APP_ID, out string password2))
                    {
                        SaveInfoEntity saveInfoEntity = RequestServerManager.PostBottyPremiumRating(new RatingPremium
                        {
                            ChannelID = _link.ChannelID,
                            RatingAverage = rating,
                            License = new LicenseModel
                            {
                                License = password,
                                AppID = password2
                            }
                        }).Result;
                        // Only this result value counts as success; any other result shows the
                        // server's ErrorMessage.
                        if (saveInfoEntity.Result == StatusBarItem.WNDT("WNDT", 4))
                        {
                            MessageDialogResult temp2 = await _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblSuccess, Bot.Resources.UIResources.lblRatingSentWithSuccess);
                            Action onCloseWindows = OnCloseWindows;
                            // The null-conditional call does nothing when no callback has been
                            // assigned.
                            onCloseWindows?.Invoke();
                        }
                        else
                        {
                            MessageDialogResult temp = await _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, saveInfoEntity.ErrorMessage);
                        }
                    }
                }
            });
        }
    }
}
