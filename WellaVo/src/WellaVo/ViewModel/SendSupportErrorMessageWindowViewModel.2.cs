/*
 * Backs a window for sending a message to support, exposing email, username and message as
 * bindable properties. The constructor fills in email and username from the saved user identity
 * when one exists. Both commands start their work with Task.Run, so the server request runs off
 * the UI thread. SendMessage then switches back through the application dispatcher to show the
 * result dialog. OnCloseWindows is raised after a successful send and on cancel.
 */
using System;
using System.ComponentModel;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;
using Bot.Resources;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
namespace WellaVo.ViewModel
{
    public class SendSupportErrorMessageWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The dialog coordinator passed in is the only one used later for the success and error
        /// dialogs, with this view model as their context.
        /// </summary>
        public SendSupportErrorMessageWindowViewModel(IDialogCoordinator instance)
        {
            dialogCoordinator = instance;
            this.SendEnabled = true;
            // With no saved identity, Email and Username stay null until the user types them.
            bool flag = SettingsManager.Options.UserIdentity != null;
            if (flag)
            {
                this.Email = SettingsManager.Options.UserIdentity.Email;
                this.Username = SettingsManager.Options.UserIdentity.Username;
            }
        }
        public string? Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
                this.OnPropertyChanged("Email");
            }
        }
        public string? Username
        {
            get
            {
                return this.username;
            }
            set
            {
                this.username = value;
                this.OnPropertyChanged("Username");
            }
        }
        public string? Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
                this.OnPropertyChanged("Message");
            }
        }
        public bool SendEnabled
        {
            get
            {
                return this.sendEnabled;
            }
            set
            {
                this.sendEnabled = value;
                this.OnPropertyChanged("SendEnabled");
            }
        }
        public ICommand? CancelCommand
        {
            get
            {
                ICommand? result;
                // The handler is built on first read and cached, so bindings that read the
                // property again get the same command object.
                if ((result = this.cancelCommand) == null)
                {
                    result = (this.cancelCommand = new CommandHandler(new Action(this.CallCancelEvent)));
                }
                return result;
            }
        }
        public ICommand? SendCommand
        {
            get
            {
                ICommand? result;
                if ((result = this.sendCommand) == null)
                {
                    result = (this.sendCommand = new CommandHandler(new Action(this.CallSendCommand)));
                }
                return result;
            }
        }
        private static bool IsValidEmailAddress(string address)
        {
            bool result;
            try
            {
                MailAddress mailAddress = new MailAddress(address);
                result = (mailAddress.Address == address);
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Runs on a thread-pool thread through CallSendCommand. The blocking server call happens
        /// there, and only the dialog work is sent to the dispatcher.
        /// </summary>
        private void SendMessage()
        {
            SupportMessageModel supportMessage = new SupportMessageModel
            {
                email = this.Email,
                username = this.Username,
                message = this.Message
            };
            SaveInfoEntity result = RequestServerManager.SendMessageToSupport(supportMessage);
            // The async lambda is invoked on the UI thread. Because the returned Task is not
            // awaited, this call returns at the lambda's first await, and the rest continues on
            // the dispatcher.
            Application.Current.Dispatcher.Invoke<Task>(async () =>
            {
                // Only a result code of 200 counts as success. Any other code shows the server's
                // ErrorMessage instead.
                if ((int)result.Result == 200)
                {
                    MessageDialogResult messageDialogResult = await this.dialogCoordinator.ShowMessageAsync(this, UIResources.lblSuccess, UIResources.msgYourApplicationErrorReportWasSentToUsThankYou, MessageDialogStyle.Affirmative, null);
                    Action onCloseWindows = this.OnCloseWindows;
                    if (onCloseWindows != null)
                    {
                        onCloseWindows();
                    }
                }
                else
                {
                    MessageDialogResult messageDialogResult2 = await this.dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, result.ErrorMessage, MessageDialogStyle.Affirmative, null);
                }
                // This runs on both paths, after the user closes the dialog.
                this.SendEnabled = true;
            });
        }
        /// <summary>
        /// Subscribers must tolerate being called from a background thread, because the cancel path
        /// raises this event inside Task.Run.
        /// </summary>
        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Each property setter passes its own name explicitly and raises the event even when the
        /// value has not changed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChangedEventHandler? propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private void InternalCallCancelEvent()
        {
            Action onCloseWindows = this.OnCloseWindows;
            if (onCloseWindows != null)
            {
                onCloseWindows();
            }
        }
        private void CallCancelEvent()
        {
            // Because of Task.Run, OnCloseWindows handlers run on a thread-pool thread, not the UI
            // thread.
            Task.Run(new Action(this.InternalCallCancelEvent));
        }
        private void CallSendCommand()
        {
            Task.Run(new Action(this.SendMessage));
        }
        public string? email;
        public string? username;
        private readonly IDialogCoordinator dialogCoordinator;
        private ICommand? cancelCommand;
        private string? message;
        private ICommand? sendCommand;
        private bool sendEnabled;
    }
}
