/*
 * Startup helpers for the WPF application: a license registration check, Telegram and MetaTrader
 * connection steps, and splash and main window display. The Invoke wrappers run window work
 * synchronously on the UI thread through the Dispatcher, so background code can call them.
 */
using WellaVo.Managers;
using WellaVo.Settings;
using WellaVo.Windows;
using RestClientBotty;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace WellaVo;

/// <summary>
///     Interaction logic for App.xaml
/// </summary>
public partial class App: Application
{
	private SplashScreenWindow splashWindow;
	public static RestClient RestClient { get; private set; }
	public static bool IsRestarting = false;

	private static async Task CheckRegistration()
	{
		bool isRegistered = await LicenseManager.IsRegisteredAsync();

		// An unregistered license opens the registration window modally.
		if(isRegistered == false)
            UIManager.ShowRegistrationWindowsModal();
    }

	private static void ConnectMetatrader()
	{
		// MetaTrader connects here only when legacy mode is off.
		if (!SettingsManager.Options.IsMetatraderLegacy)
			MetaTraderManager.ConnectMetatraderIfReady();
	}

	private static void PreConnectionsAction()
	{
		TelegramBotManager.ConnectTelegramBotClient();
		// Wait blocks the calling thread until the Telegram pre-connection task completes.
		TelegramClientManager.PreConnectionTelegram().Wait();
	}

	private void InvokeCloseSplashWindow()
	{
		this.Dispatcher.Invoke(new Action(CloseSplashWindow));
	}

	private void InvokeShowMainWindow()
	{
		this.Dispatcher.Invoke(new Action(ShowMainWindow));
	}

	private void InvokeShowSplashWindow()
	{
		this.Dispatcher.Invoke(new Action(ShowSplashWindow));
	}

	private void CloseSplashWindow()
	{
		if (this.splashWindow != null)
			this.splashWindow.Close();

		// Clearing the field makes ShowSplashWindow build a new window, since a closed WPF window
		// cannot be shown again.
		this.splashWindow = null;
	}

    #region Events

    private void ShowMainWindow() 
	{
		this.MainWindow.Show();
        // Setting Topmost on and then off brings the window to the front without pinning it above
        // other windows.
        this.MainWindow.Topmost = true;
		this.MainWindow.Topmost = false;
    }

    private void ShowSplashWindow()
    {
		if (this.splashWindow == null)
			this.splashWindow = new();

		this.splashWindow.Show();
	}

	#endregion
}
