/*
 * Static helpers that build each window inside a callback passed to
 * ThreadManager.InvokeOnMainThread, then open it modally with ShowDialog or modelessly with Show.
 * Most methods hand nothing back to the caller. The rest pass back a result in one of three ways:
 * a ManualResetEvent released once the window is built, a TaskCompletionSource read with a
 * blocking Result, or a TaskCompletionSource whose Task the caller awaits for MahApps yes/no
 * dialogs. Two static fields keep the last error window and the last update window, so the next
 * call closes that window before opening a new one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WellaVo.Model.Enums;
using WellaVo.ViewModel;
using WellaVo.Windows;
using WellaVo.ViewModel.Views;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using TelegramWrapper.Extensions;
using TelegramWrapper.Model;

namespace WellaVo.Managers
{
    public static class UIManager
    {
        public static void ShowEditSmartBottyModificationType(SmartBottyModificationType type)
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new EditSmartBottyModificationTypeWindow(type);
                    window.ShowDialog();
                }
            );
        }
         
        /// <summary>
        /// Builds the same window type as ShowMetatraderWizard and opens it modally in the same
        /// way.
        /// </summary>
        public static void ShowMetatraderLogin()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
            {
                var window = new MetatraderWizardWindow();
                window.ShowDialog();
            });
        }
        public static void ShowMetatraderLegacyLogin()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new MetatraderLegacyWizardWindow();
                    window.ShowDialog();
                });
        }
        

        public static void ShowMetatraderInstallerLegacyLoginModal()
        {
            // The event starts unsignaled, and the caller blocks on it below until the callback
            // has run far enough to construct the window.
            var sp = new ManualResetEvent(false);
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new SelectBrockerWindow();
                    // Set is called after the window is built but before ShowDialog, because
                    // ShowDialog blocks until the window closes. With this order, WaitOne returns
                    // once the window exists rather than when the user dismisses it.
                    sp.Set();

                    window.ShowDialog();
                });
            sp.WaitOne();
        }
        public static void ShowForwardChatModal()
        {
            ThreadManager.InvokeOnMainThread(
                () => { 
                    var window = new TelegramChatsForwardSettings(); 
                    window.ShowDialog();
                }
                );
        }
        public static void ShowRecoverTradeFromMessage()
        {
            ThreadManager.InvokeOnMainThread(
                () => {
                    var window = new RecoverTradeWindow();
                    window.ShowDialog();
                }
                );
        }

        public static bool? ShowRatingPremiumWindowModal(IChatLink telegramChatLink)
        {
            // Carries the dialog result out of the callback. TrySetResult lets the first value win
            // and ignores any later one.
            var task = new TaskCompletionSource<bool?>();
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new RatingPremiumWindow(telegramChatLink);
                    // ShowDialog returns only after the window closes, so the result reflects the
                    // user's final DialogResult: true, false or null.
                    task.TrySetResult(window.ShowDialog());
                }
            );
            // Result blocks the calling thread until the callback has set a value, which happens
            // only after the rating window has closed.
            return task.Task.Result;
        }
        public static void ShowRiskByTpWindowsModal()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new TpRiskWindows(null);
                    window.ShowDialog();
                }
            );
        }
        
        public static void ShowTpSlOpenSettingCommand()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {

                    var window = new EditTPSLOpenWindow();
                    window.ShowDialog();
                }
            );
        }
        public static void ShowBrokerAlisPairWindows()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new BrokerAliasPairWindow();
                    // Show returns at once and keeps no reference, so each call opens one more
                    // independent alias window.
                    window.Show();
                }
            );
        }
        public static void ShowEditPairWindowModal()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new EditPairModelWindows();
                    window.ShowDialog();
                }
            );
        }
        /// <summary>
        /// Holds the error window opened last, so at most one error window is opened by this class
        /// at a time.
        /// </summary>
        private static ExceptionWindow? _instanceExceptionWindow;
        public static void ShowErrorWindows(Exception ex)
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    // Closes the previous error window before creating the new one. This way a
                    // burst of errors replaces the window instead of stacking several.
                    if (_instanceExceptionWindow != null)
                    {
                        _instanceExceptionWindow.Close();
                        _instanceExceptionWindow = null;
                    }

                    _instanceExceptionWindow = new ExceptionWindow(ex);
                    // Opened modelessly, so the main-thread callback returns right away and the
                    // app stays usable while the error is shown.
                    _instanceExceptionWindow.Show();
                }
                );
        }
        public static void ShowLoggerWindows()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new LogWindow();
                    window.Show();
                }
            );
        }
        public static void ShowMetatraderWizard()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new MetatraderWizardWindow();
                    window.ShowDialog();
                }
            );
        }
        public static void ShowRegistrationWindowsModal()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new RegistrationWindow();
                    window.ShowDialog();
                }
                );
        }
        public static void ShowSendMessageToSupport(Exception? ex = null)
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new SendSupportMessage(ex);
                    // Opened with Show rather than ShowDialog, so the callback returns at once.
                    // The optional exception is passed through as given, which may be null.
                    window.Show();
                }
                );
        }
        public static void ShowSettingsWindowModal()
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    var window = new SettingsWindow();
                    window.ShowDialog();
                }
            );
        }
        public static void ShowTutorialModal(TutorialSteps steps = TutorialSteps.Langue)
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    // The default step Langue is used when the caller passes no step.
                    var window = new TutorialWindow(steps);
                    window.ShowDialog();
                }
            );
        }
        /// <summary>
        /// Holds the update window opened last, so that a newer update notice can close it first.
        /// </summary>
        private static UpdateWindow? _instanceUpdateWindow;
        public static void ShowUpdateWindowAvailableModal(TelverexUpdateModel updateModel)
        {
            ThreadManager.InvokeOnMainThread(
                () =>
                {
                    // The null-conditional yields a null version when there is no entry assembly,
                    // and UpdateWindow receives that null unchanged.
                    var currentVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;
                    if (_instanceUpdateWindow != null)
                    {
                        _instanceUpdateWindow.Close();
                        _instanceUpdateWindow = null;
                    }

                    _instanceUpdateWindow = new UpdateWindow(currentVersion, updateModel);
                    _instanceUpdateWindow.ShowDialog();
                }
            );
        }

        public static Task<bool> ShowYesNoModal(string title, string message, string yes, string no)
        {
            var z = new TaskCompletionSource<bool>();
            ThreadManager.InvokeOnMainThread(
                () =>
            {
                // The MahApps external dialog needs a MetroWindow host, so the main window is
                // cast. Any other main window type, or none at all, gives null.
                var mahToolbar = Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                if (mahToolbar != null)
                {
                    var task = DialogManager.ShowModalMessageExternal(
                        mahToolbar,
                        title,
                        message,
                        MessageDialogStyle.AffirmativeAndNegative,
                        new MetroDialogSettings()
                        {
                            AffirmativeButtonText = yes,
                            NegativeButtonText = no,
                            DialogMessageFontSize = 10,
                            AnimateShow = true,
                            DefaultButtonFocus = MessageDialogResult.Affirmative
                        });
                    // ShowModalMessageExternal returns only after the user picks a button. Only
                    // Affirmative maps to true; Negative or any other result maps to false.
                    z.TrySetResult(task == MessageDialogResult.Affirmative);
                }
                else
                {
                    // Without a MetroWindow host, no dialog is shown and the answer is false, the
                    // same result as the user choosing the negative button.
                    z.TrySetResult(false);
                }
            });
            // The returned Task completes only once the callback has set a value. Callers can
            // await it without blocking the calling thread.
            return z.Task;
        }

		/// <summary>
		/// Unlike the overload above, this one goes through the given coordinator and context, so
		/// it does not depend on the main window's type.
		/// </summary>
		public static async Task<bool> ShowYesNoModal(IDialogCoordinator cordinator, object context, string title, string message, string yes, string no)
        {
            var z = new TaskCompletionSource<bool>();
            await ThreadManager.InvokeOnMainThreadAsync(
                () =>
				{
					var task = cordinator.ShowModalMessageExternal(
						context,
						title,
						message,
						MessageDialogStyle.AffirmativeAndNegative,
						new MetroDialogSettings()
						{
							AffirmativeButtonText = yes,
							NegativeButtonText = no,
							DialogMessageFontSize = 10,
							AnimateShow = true,
							DefaultButtonFocus = MessageDialogResult.Affirmative
						});
                    z.TrySetResult(task == MessageDialogResult.Affirmative);
                });
            // The answer is set inside the main-thread callback. Awaiting z.Task after
            // InvokeOnMainThreadAsync hands back the button the user chose.
            return await z.Task;
        }        
    }
}
