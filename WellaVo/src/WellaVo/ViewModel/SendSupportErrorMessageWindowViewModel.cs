/*
 * Collects a support message from the user, checks it, adds a block of runtime diagnostics and an
 * optional log file, and sends it to the support server. The view binds to the Username, Email,
 * Message and SendEnabled properties and calls SendCommand or CancelCommand. Both commands run
 * their work on a thread-pool thread. The reply dialog runs through the WPF dispatcher.
 * SendEnabled is cleared for the length of a send attempt and set again when the attempt ends.
 * OnCloseWindows is raised after a successful send or on cancel, so the owner can close the
 * window.
 */
using WellaVo.Command;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using static WellaVo.Utils.Const;
using System.Windows;
using WellaVo.Settings;
using WellaVo.Managers;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using WellaVo.Model.Enums;

namespace WellaVo.ViewModel;

public class SendSupportErrorMessageWindowViewModel : INotifyPropertyChanged
{
    #region Attributes

    public string email;
    /// <summary>
    /// Shows the error and success dialogs, with this view model as their context.
    /// </summary>
    private readonly IDialogCoordinator dialogCoordinator;
    private ICommand cancelCommand;
    private string messageText;
    private ICommand sendCommand;
    private bool sendEnabled;
    private Action onCloseWindows;
    private PropertyChangedEventHandler propertyChanged;
    public string username;

    #endregion

    #region Constructor

    /// <summary>
    /// Prefills Username and Email from the saved user identity when one exists, so a returning
    /// user only types the message.
    /// </summary>
    public SendSupportErrorMessageWindowViewModel(IDialogCoordinator instance)
    {
        dialogCoordinator = instance;
        // Starts enabled; Send clears it while an attempt is in progress.
        SendEnabled = true;
        if (SettingsManager.Options.UserIdentity != null)
        {
            Username = SettingsManager.Options.UserIdentity.Username;
            Email = SettingsManager.Options.UserIdentity.Email;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Both add and remove use a lock-free compare-and-swap loop. If another thread replaces the
    /// delegate between the read and the exchange, CompareExchange returns that newer value and the
    /// loop retries with it.
    /// </summary>
    public event Action OnCloseWindows
    {
        add
        {
            Action action;
            var action2 = onCloseWindows;
            do
            {
                action = action2;
                action2 = Interlocked.CompareExchange(ref onCloseWindows, (Action)Delegate.Combine(action, value), action2);
            } while (action2 != action);
        }
        remove
        {
            Action action;
            var action2 = onCloseWindows;
            do
            {
                action = action2;
                action2 = Interlocked.CompareExchange(ref onCloseWindows, (Action)Delegate.Remove(action, value), action2);
            } while (action2 != action);
        }
    }

    /// <summary>
    /// Uses the same compare-and-swap subscription loop as OnCloseWindows.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            PropertyChangedEventHandler propertyChangedEventHandler;
            var propertyChangedEventHandler2 = propertyChanged;
            do
            {
                propertyChangedEventHandler = propertyChangedEventHandler2;
                propertyChangedEventHandler2 = Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value), propertyChangedEventHandler2);
            } while (propertyChangedEventHandler2 != propertyChangedEventHandler);
        }
        remove
        {
            PropertyChangedEventHandler propertyChangedEventHandler;
            var propertyChangedEventHandler2 = propertyChanged;
            do
            {
                propertyChangedEventHandler = propertyChangedEventHandler2;
                propertyChangedEventHandler2 = Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value), propertyChangedEventHandler2);
            } while (propertyChangedEventHandler2 != propertyChangedEventHandler);
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Created lazily on first access and then reused, so the binding always gets the same command
    /// instance.
    /// </summary>
    public ICommand CancelCommand => cancelCommand ??= new CommandHandler(Cancel);

    public string Email
    {
        get => email;
        set
        {
            email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    public string Message
    {
        get => messageText;
        set
        {
            messageText = value;
            OnPropertyChanged(nameof(Message));
        }
    }

    public ICommand SendCommand => sendCommand ??= new CommandHandler(StartSend);

    /// <summary>
    /// Bound to the send button; toggled by Send around each attempt to stop a second send while
    /// one is running.
    /// </summary>
    public bool SendEnabled
    {
        get => sendEnabled;
        set
        {
            sendEnabled = value;
            OnPropertyChanged(nameof(SendEnabled));
        }
    }

    public string Username
    {
        get => username;
        set
        {
            username = value;
            OnPropertyChanged(nameof(Username));
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies the handler to a local before the null check, so an unsubscribe on another thread
    /// can't leave a null delegate between the check and the call.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        var property = propertyChanged;
        if (property == null)
        {
            return;
        }

        property(this, new PropertyChangedEventArgs(propertyName));
    }

    private static bool IsValidEmail(string address)
    {
        try
        {
            return new MailAddress(address).Address == address;
        }
        catch
        {
            return false;
        }
    }

    private void CloseWindows()
    {
        // Same copy-then-check pattern as OnPropertyChanged.
        var action = onCloseWindows;
        if (action == null)
        {
            return;
        }

        action();
    }

    /// <summary>
    /// Runs on a thread-pool thread via StartSend. Validation failures show an error and re-enable
    /// sending at once. A valid message is posted on a further background task, and the result
    /// dialog is marshalled back to the UI thread.
    /// </summary>
    private void Send()
    {
        SendEnabled = false;
        // All three fields are required; whitespace-only text still passes this check.
        if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Message))
        {
            Task task = dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, Bot.Resources.UIResources.msgAllFieldMustBeFill, MessageDialogStyle.Affirmative);
            SendEnabled = true;
        }
        else if (!IsValidEmail(Email))
        {
            Task task = dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, Bot.Resources.UIResources.msgInvalidEmailformat, MessageDialogStyle.Affirmative);
            SendEnabled = true;
        }
        else
        {
            // The return value is ignored; if no license is stored, licenseId stays null and is
            // written as an empty string below.
            CredentialManager.TryGetPassword(LICENSE_ID, out var licenseId);
            // Builds the diagnostics block, one "label: value" pair per line, with version,
            // license, broker, connection states, options and OS. The two constructor numbers are
            // only sizing hints for the buffer, not limits.
            var defaultInterpolatedStringHandler = new DefaultInterpolatedStringHandler(53, 19);
            defaultInterpolatedStringHandler.AppendLiteral(Bot.Resources.UIResources.lblBottyInformation);
            var entryAssembly = Assembly.GetEntryAssembly();
            defaultInterpolatedStringHandler.AppendFormatted((entryAssembly != null) ? entryAssembly.GetName().Version : null);
            defaultInterpolatedStringHandler.AppendLiteral("\nLicense ID: ");
            var license = licenseId ?? string.Empty;
            defaultInterpolatedStringHandler.AppendFormatted(license);
            defaultInterpolatedStringHandler.AppendLiteral("\nBroker MT");
            defaultInterpolatedStringHandler.AppendFormatted(SettingsManager.Options.MetaTraderChoice);
            defaultInterpolatedStringHandler.AppendLiteral(": ");
            defaultInterpolatedStringHandler.AppendFormatted(SettingsManager.Options.BrokerName);
            defaultInterpolatedStringHandler.AppendLiteral(" - ");
            defaultInterpolatedStringHandler.AppendFormatted(MetaTraderManager.IsConnected ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected);
            defaultInterpolatedStringHandler.AppendLiteral("\nTelegram: ");
            defaultInterpolatedStringHandler.AppendFormatted(TelegramBotManager.IsConnected ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected);
            defaultInterpolatedStringHandler.AppendLiteral("\nDiscord: ");
            defaultInterpolatedStringHandler.AppendFormatted(TelegramBotManager.IsConnected ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected);
            defaultInterpolatedStringHandler.AppendLiteral("\nAutosubmit: ");
            defaultInterpolatedStringHandler.AppendFormatted(SettingsManager.Options.Autosubmit);
            defaultInterpolatedStringHandler.AppendLiteral(" - 64 Bit: ");
            defaultInterpolatedStringHandler.AppendFormatted(Environment.Is64BitOperatingSystem);
            defaultInterpolatedStringHandler.AppendLiteral("\nOS: ");
            defaultInterpolatedStringHandler.AppendFormatted(Environment.OSVersion);
            defaultInterpolatedStringHandler.AppendLiteral("\nBotSafe mode: ");
            defaultInterpolatedStringHandler.AppendFormatted(SettingsManager.Options.IsBotBan);
            defaultInterpolatedStringHandler.AppendLiteral("\nDemo mode: ");
            defaultInterpolatedStringHandler.AppendFormatted(SettingsManager.Options.NoBotMode);
            defaultInterpolatedStringHandler.AppendLiteral("\n");
            // Returns the built text and releases the handler's buffer; the handler must not be
            // used after this.
            var additionalData = defaultInterpolatedStringHandler.ToStringAndClear();
            // The diagnostics are appended straight after the user's text in the one message body.
            var message = new SupportMessageModel
            {
                Username = Username,
                Message = Message + additionalData,
                MailFrom = Email
            };
            // The log is attached only when file logging is on and the file exists. The whole file
            // is read into memory here, before the background send starts.
            if (SettingsManager.Options.LogToFileEnabled && File.Exists(SettingsManager.LogFilePath))
            {
                message.AttachmentName = Path.GetFileName(SettingsManager.LogFilePath);
                message.Bytes = File.ReadAllBytes(SettingsManager.LogFilePath);
            }

            // The server call is made off the calling thread, and nothing awaits this task; the
            // outcome is reported only through the dialogs below.
            _ = Task.Run(delegate
            {
                var response = RequestServerManager.SendMessageToSupport(message);
                // Invoke returns once the async lambda reaches its first await. The rest of the
                // lambda, including re-enabling sending, continues on the UI thread after the
                // dialog closes.
                Application.Current.Dispatcher.Invoke<Task>(async () =>
                {
                    if (response.Result == Result.Ok)
                    {
                        await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblSuccess, Bot.Resources.UIResources.msgYourApplicationErrorReportWasSentToUsThankYou, MessageDialogStyle.Affirmative);
                        // The window is closed only after the user dismisses the success dialog.
                        var action = onCloseWindows;
                        if (action != null)
                        {
                            action();
                        }
                    }
                    else
                    {
                        // Shows the server's own error text, and the window stays open so the user
                        // can retry.
                        await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, response.ErrorMessage, MessageDialogStyle.Affirmative);
                    }

                    // Reached on both success and failure, so the button is usable again once the
                    // dialog has been dismissed.
                    SendEnabled = true;
                });
            });
        }
    }

    /// <summary>
    /// Raises OnCloseWindows from a thread-pool thread, so handlers that touch the UI need to
    /// dispatch themselves.
    /// </summary>
    private void Cancel()
    {
        Task.Run(new Action(CloseWindows));
    }

    /// <summary>
    /// Keeps validation and message building off the UI thread; Send itself clears SendEnabled at
    /// its start.
    /// </summary>
    private void StartSend()
    {
        Task.Run(new Action(Send));
    }

    #endregion
}
