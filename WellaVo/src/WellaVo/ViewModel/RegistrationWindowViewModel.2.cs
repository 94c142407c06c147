/*
 * View model for a license registration window. It exposes email and license as bindable
 * properties, prefilled from settings and a stored credential. It also offers commands that
 * register or unregister the license through LicenseManager on a background task. Each command
 * disables sending first, awaits a result dialog from the injected dialog coordinator, and then
 * re-enables sending on the main thread through ThreadManager. A successful registration also
 * raises OnCloseWindows.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;
using WellaVo.Utils;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public class RegistrationWindowViewModel : INotifyPropertyChanged
    {
        #region Fields
        private readonly IDialogCoordinator hd;
        private ICommand nc;
        private string aje;
        private bool ajf;
        private string ajg;
        private ICommand ajh;
        private ICommand aji;
        private Visibility ajj; 
        #endregion

        #region Events
        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public ICommand ContactSupportCommand
        {
            get
            {
                // The command is built on first access and cached in the field, so later bindings
                // get the same instance.
                return nc ?? (nc = new CommandHandler(() =>
                {
                    WellaVo.Managers.UIManager.ShowSendMessageToSupport(null);
                }));
            }
        }
        /// <summary>
        /// Each setter raises PropertyChanged with the property's own name, through
        /// CallerMemberName, even when the value is unchanged.
        /// </summary>
        public string Email { get => aje; set { aje = value; OnPropertyChanged(); } }
        public bool IsSendEnabled { get => ajf; set { ajf = value; OnPropertyChanged(); } }
        public string License { get => ajg; set { ajg = value; OnPropertyChanged(); } }
        public ICommand RegisterCommand
        {
            get
            {
                return ajh ?? (ajh = new CommandHandler(() => Register()));
            }
        }
        public ICommand UnregisterCommand
        {
            get
            {
                return aji ?? (aji = new CommandHandler(() =>
                {
                    IsSendEnabled = false;
                    // Task.Run keeps the license call off the UI thread and the command returns at
                    // once; IsSendEnabled stays false until UnRegisterAsync sets it back.
                    Task.Run(async () => await UnRegisterAsync());
                }));
            }
        }
        public Visibility UnregisterVisibility { get => ajj; set { ajj = value; OnPropertyChanged(); } }
        #endregion

        #region Constructors
        public RegistrationWindowViewModel(IDialogCoordinator instance)
        {
            hd = instance;

            // When a user identity is stored, the unregister control is collapsed and the email is
            // prefilled; otherwise Email stays null.
            if (SettingsManager.Options.UserIdentity != null)
                UnregisterVisibility = Visibility.Collapsed;

            if (SettingsManager.Options.UserIdentity != null)
                Email = SettingsManager.Options.UserIdentity.Email;

            // License is filled only if a credential is found under Const.LICENSE_ID.
            if (CredentialManager.TryGetPassword(Const.LICENSE_ID, out string pwd))
            {
                License = pwd;
            }
            IsSendEnabled = true;
        }
        #endregion

        #region Methods
        public void Register()
        {
            IsSendEnabled = false;
            Task.Run(async () => await RegisterAsync());
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private async Task RegisterAsync()
        {
            (var value, var message, var result) = await LicenseManager.TryRegisterLicense(Email, License);
            // The registered flag takes the returned success value before the dialog is shown.
            LicenseManager.IsRegistered = value;
            await hd.ShowMessageAsync(this, value ? UIResources.lblSuccess : UIResources.lblError,
                       message,
                       MessageDialogStyle.Affirmative);
            // Property changes are sent to the main thread because this method runs on a
            // thread-pool thread started by Task.Run.
            ThreadManager.InvokeOnMainThread(() =>
            {
                switch (result)
                {
                    // Only a Complete result shows the unregister control; any other result leaves
                    // its visibility unchanged.
                    case Result.Complete:
                        UnregisterVisibility = Visibility.Visible;
                        break;
                }
                IsSendEnabled = true;
            });

            // The close event is raised only on success, after the awaited dialog has finished.
            if (value)
            {
                OnCloseWindows?.Invoke();
            }
        }
        private async Task UnRegisterAsync()
        {
            (var value, var message) = await LicenseManager.TryUnRegisterLicense(Email, License);
            // The flag is cleared whether or not unregistration succeeded.
            LicenseManager.IsRegistered = false;
            await hd.ShowMessageAsync(this, value ? UIResources.lblSuccess : UIResources.lblError,
                       message,
                       MessageDialogStyle.Affirmative);
            ThreadManager.InvokeOnMainThread(() =>
            {
                IsSendEnabled = true;
            });
        }
        #endregion
    }
}
