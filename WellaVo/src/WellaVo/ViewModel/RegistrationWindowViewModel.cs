/*
 * Backs a registration window by preloading the email from saved settings and the license from
 * stored credentials, then exposing commands that register or unregister that pair through
 * LicenseManager. Both flows disable sending, run on a background task, record the registration
 * state, show the outcome in a dialog and then re-enable sending on the main thread. A successful
 * registration raises OnCloseWindows, while a LicenseExists result reveals the unregister option.
 */
#region

using WellaVo.Command;
using WellaVo.Managers;
using LicenseManager = WellaVo.Managers.LicenseManager;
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

#endregion

namespace WellaVo.ViewModel
{
	public class RegistrationWindowViewModel : INotifyPropertyChanged
	{
		private readonly IDialogCoordinator _dialogCoordinator;
		private ICommand _contactSupportCommand;
		private string _email;
		private bool _isSendEnabled;
		private string _license;
		private ICommand _registerCommand;
		private ICommand _unregisterCommand;
		private Visibility _unregisterVisibility;


		public RegistrationWindowViewModel(IDialogCoordinator instance)
		{
			// Unregister stays hidden until a registration attempt reports that the license
			// already exists.
			UnregisterVisibility = Visibility.Hidden;

			if (SettingsManager.Options.UserIdentity != null)
			{
				Email = SettingsManager.Options.UserIdentity.Email;
			}

			if (CredentialManager.TryGetPassword(Const.LICENSE_ID, out string license))
			{
				License = license;
			}

			IsSendEnabled = true;

			_dialogCoordinator = instance;
		}


		/// <summary>
		/// Raised only after a successful registration, and from the background task rather than
		/// the UI thread.
		/// </summary>
		public event Action OnCloseWindows;

		public event PropertyChangedEventHandler PropertyChanged;


		public ICommand ContactSupportCommand => _contactSupportCommand ??
		                                         (_contactSupportCommand = new CommandHandler(() =>
			                                         UIManager.ShowSendMessageToSupport(null)));


		public string Email
		{
			get => _email;
			set
			{
				_email = value;
				OnPropertyChanged(nameof(Email));
			}
		}

		public bool IsSendEnabled
		{
			get => _isSendEnabled;
			set
			{
				_isSendEnabled = value;
				OnPropertyChanged(nameof(IsSendEnabled));
			}
		}

		public string License
		{
			// Dashes are stripped on read, so a stored "AB-CD" is sent to LicenseManager as
			// "ABCD"; the backing field keeps the typed form.
			get => _license?.Replace("-", "");
			set
			{
				_license = value;
				OnPropertyChanged(nameof(License));
			}
		}

		public ICommand RegisterCommand => _registerCommand ??= new CommandHandler(Register);


		public ICommand UnregisterCommand => _unregisterCommand ??= (new CommandHandler(() =>
		{
			IsSendEnabled = false;

			// The request runs off the UI thread, which is why later property updates are
			// marshalled back through ThreadManager.
			Task.Run(async () => await TryUnRegistration());
		}));

		public Visibility UnregisterVisibility
		{
			get => _unregisterVisibility;
			set
			{
				_unregisterVisibility = value;
				OnPropertyChanged(nameof(UnregisterVisibility));
			}
		}


		public void Register()
		{
			IsSendEnabled = false;

			Task.Run(async () => await TryRegistration());
		}


		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}


		private async Task TryRegistration()
		{
			var result = await LicenseManager.TryRegisterLicense(Email, License);
			// Item1 is the success flag, Item2 the message shown in the dialog, and Item3 the
			// detailed result code.
			var restResult = result.Item3;

			LicenseManager.IsRegistered = result.Item1;

			await _dialogCoordinator.ShowMessageAsync(this,
				result.Item1 ? Bot.Resources.UIResources.lblSuccess : Bot.Resources.UIResources.lblError, result.Item2);

			// Because ShowMessageAsync is awaited first, this runs only after the user dismisses
			// the dialog.
			ThreadManager.InvokeOnMainThread(() =>
			{
				if (restResult == Result.LicenseExists)
				{
					UnregisterVisibility = Visibility.Visible;
				}

				IsSendEnabled = true;
			});

			if (result.Item1)
			{
				OnCloseWindows?.Invoke();
			}
		}

		private async Task TryUnRegistration()
		{
			var result = await LicenseManager.TryUnRegisterLicense(Email, License);
			var success = result.Item1;
			var message = result.Item2;

			// Registration state is cleared whatever the server returns, even when success is
			// false.
			LicenseManager.IsRegistered = false;

			await _dialogCoordinator.ShowMessageAsync(this,
				success ? Bot.Resources.UIResources.lblSuccess : Bot.Resources.UIResources.lblError, message);

			ThreadManager.InvokeOnMainThread(() => { IsSendEnabled = true; });
		}
	}
}
