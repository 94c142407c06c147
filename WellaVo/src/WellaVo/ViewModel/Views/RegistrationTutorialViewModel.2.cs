/*
 * Backs a registration view that shows the saved email and license and lets the user unregister.
 * The constructor fills Email from the saved user identity and License from the credential store.
 * Each property setter raises PropertyChanged so bound controls refresh. UnregisterCommand runs
 * the unregister call on a background task and disables sending until it finishes. It then reports
 * the result through the supplied callback, if one was given, and clears the license and
 * re-enables sending on the main thread.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using Bot.Resources;

namespace WellaVo.ViewModel.Views;

public class RegistrationTutorialViewModel : INotifyPropertyChanged
{
    private readonly EventHandler _showMessage;
    private string _email;
    private bool _isSendEnabled;
    private string _license;
    private ICommand _unregisterCommand;
    private Visibility _unregisterVisibility;

    public RegistrationTutorialViewModel(EventHandler showMessage)
    {
        if (SettingsManager.Options.UserIdentity != null)
        {
            UnregisterVisibility = Visibility.Visible;
        }

        _showMessage = showMessage;
        IsSendEnabled = true;
        if (SettingsManager.Options.UserIdentity != null)
        {
            Email = SettingsManager.Options.UserIdentity.Email;
        }

        // When no license is stored, License stays null; this is the constructor's last step, so
        // returning early skips nothing else.
        if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out string password))
        {
            return;
        }

        License = password;
    }

    public string Email
    {
        get => _email;
        set
        {
            _email = value;
            OnPropertyChanged();
        }
    }

    public bool IsSendEnabled
    {
        get => _isSendEnabled;
        set
        {
            _isSendEnabled = value;
            OnPropertyChanged();
        }
    }

    public string License
    {
        get => _license;
        set
        {
            _license = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The command is created on first access and the same instance is returned afterwards.
    /// </summary>
    public ICommand UnregisterCommand => _unregisterCommand ??= new CommandHandler(Unregister);

    public Visibility UnregisterVisibility
    {
        get => _unregisterVisibility;
        set
        {
            _unregisterVisibility = value;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private async Task UnregisterAsync()
    {
        (bool success, string message) = await LicenseManager.TryUnRegisterLicense(Email, License);
        // Registration is marked off whether or not the call reported success.
        LicenseManager.IsRegistered = false;
        if (_showMessage != null)
        {
            _showMessage(this, new EventArgShowMessage(success ? UIResources.lblSuccess : UIResources.lblError, message));
        }

        // This method runs on a thread-pool thread via Task.Run, so the reset is sent to the main
        // thread before it changes bound properties.
        ThreadManager.InvokeOnMainThread(ResetAfterUnregister);
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        // Copying the handler to a local keeps a subscriber that is removed after the null check
        // from causing a null invocation.
        var propertyChangedEventHandler = this.PropertyChanged;
        if (propertyChangedEventHandler == null)
        {
            return;
        }

        propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
    }

    private void Unregister()
    {
        // The task is not awaited, so sending is disabled right away and stays off until
        // ResetAfterUnregister runs.
        _ = Task.Run(UnregisterAsync);
        IsSendEnabled = false;
    }

    private void ResetAfterUnregister()
    {
        License = null;
        IsSendEnabled = true;
    }

    public void SetUnregisterVisibility(Visibility visible)
    {
        UnregisterVisibility = visible;
    }
}
