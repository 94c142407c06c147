/*
 * View model for a license registration screen. The constructor fills Email from the stored user
 * identity and License from credential storage, and starts with sending enabled and the unregister
 * button hidden. Each settable property raises PropertyChanged so bound controls refresh.
 * UnregisterCommand disables sending, calls LicenseManager on a background task, reports the
 * result through the supplied message handler, then re-enables sending on the main thread.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using LicenseManager = WellaVo.Managers.LicenseManager;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel;
using QRCoder;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WellaVo.ViewModel.Views
{
    public class RegistrationTutorialViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Invoked from the background task in UnregisterLicenseCommand, not from the UI thread.
        /// </summary>
        private readonly EventHandler? messageHandler;
        private string email;
        private bool isSendEnabled;
        private string license;
        private ICommand? unregisterCommand;
        private Visibility unregisterVisibility;

        public RegistrationTutorialViewModel(EventHandler? showMessage)
        {

            IsSendEnabled = true;
            messageHandler = showMessage;
            UnregisterVisibility = Visibility.Collapsed;
            // With no stored identity, Email is left unset.
            if (SettingsManager.Options.UserIdentity is not null)
            {
                Email = SettingsManager.Options.UserIdentity.Email;
            }

            // Load license from secure credential storage
            if (CredentialManager.TryGetPassword(Const.LICENSE_ID, out var licenseKey))
            {
                License = licenseKey;
            }
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler? PropertyChanged;


        #endregion

        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public bool IsSendEnabled
        {
            get { return isSendEnabled; }
            set
            {
                isSendEnabled = value;
                OnPropertyChanged(nameof(IsSendEnabled));
            }
        }

        public string License
        {
            get { return license; }
            set
            {
                license = value;
                OnPropertyChanged(nameof(License));
            }
        }

        public ICommand UnregisterCommand
        {
            // Created on first access and then reused, so every binding gets the same command
            // instance.
            get { return unregisterCommand ??= new CommandHandler(UnregisterLicenseCommand); }
        }

        public Visibility UnregisterVisibility
        {
            get { return unregisterVisibility; }
            set
            {
                unregisterVisibility = value;
                OnPropertyChanged(nameof(UnregisterVisibility));
            }
        }

        /// <summary>
        /// Lets the owning view show the unregister button, which the constructor hides.
        /// </summary>
        public void SetUnregisterVisibility(Visibility visible)
        {
            UnregisterVisibility = visible;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // Copying to a local means a handler removed after the null check can't cause a null
            // call.
            PropertyChangedEventHandler? changed = PropertyChanged;
            if (changed == null)
                return;

            changed(this, new(propertyName));
        }

        private void UnregisterLicenseCommand()
        {
            // Blocks further sends until EnableSend runs at the end of the background task.
            IsSendEnabled = false;
            Task.Run(async () =>
            {
                (bool success, string message) = await LicenseManager.TryUnRegisterLicense(Email, License);
                LicenseManager.IsRegistered = false;
                // The title depends on the success flag; the body is the message LicenseManager
                // returned.
                messageHandler?.Invoke(this, new EventArgShowMessage(success ? UIResources.lblSuccess : UIResources.lblError, message));

                // Marshalled so the IsSendEnabled change notification is raised on the UI thread.
                ThreadManager.InvokeOnMainThread(EnableSend);
            });
        }

        private void EnableSend()
        {
            IsSendEnabled = true;
        }
    }
}
