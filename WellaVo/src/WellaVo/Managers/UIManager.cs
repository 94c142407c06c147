/*
 * Opens the program's windows and dialogs, most of them by handing their creation to
 * ThreadManager.InvokeOnMainThread or InvokeOnMainThreadAsync so that they are built inside a
 * main-thread callback. Most methods start a window and return nothing about its outcome. A few
 * wait for the user through a ManualResetEvent, a TaskCompletionSource or an awaited task, and
 * hand back the choice. Two static fields keep the last exception window and the last update
 * window, so a new one replaces the old. The three EULA prompts skip the hand-off and build their
 * window on the caller's thread.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;

using WellaVo.Windows;

using WellaVo.Model.Enums;

using MahApps.Metro.Controls.Dialogs;

using MahApps.Metro.Controls;

using WellaVo.WPF;

using RestClientBotty;
using TelegramWrapper.Model;
using WellaVo.ViewModel;
using WellaVo.Model;
using System.Reflection;

namespace WellaVo.Managers
{
    /// <summary>
    /// All members are static; the only state is the two window fields below.
    /// </summary>
    public static class UIManager
    {
        /// <summary>
        /// Last window opened by ShowErrorWindows, kept so that the next error closes it before
        /// opening its own.
        /// </summary>
        static ExceptionWindow wndExceptionWindow;
        /// <summary>
        /// Last window opened by ShowUpdateWindowAvailableModal, closed and replaced when a new
        /// update notice arrives.
        /// </summary>
        static UpdateWindow wndUpdateWindow;

        /// <summary>
        /// Nothing here waits for the window, so whether the caller is held depends only on how
        /// InvokeOnMainThread dispatches.
        /// </summary>
        public static void ShowEditSmartBottyModificationType(SmartBottyModificationType type)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new EditSmartBottyModificationTypeWindow(type).ShowDialog();
            });
        }

        /// <summary>
        /// Opens the same window as ShowMetatraderWizard.
        /// </summary>
        public static void ShowMetatraderLogin()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new MetatraderWizardWindow().ShowDialog();
            });
        }

        public static void ShowMetatraderLegacyLogin()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new MetatraderLegacyWizardWindow().ShowDialog();
            });
        }

        /// <summary>
        /// Blocks the calling thread until the broker window closes. The event starts unset and is
        /// set only after ShowDialog returns, so WaitOne holds the caller until then.
        /// </summary>
        public static void ShowMetatraderInstallerLegacyLoginModal()
        {
            var _event = new ManualResetEvent(false);
            ThreadManager.InvokeOnMainThread(() =>
            {
                new SelectBrockerWindow().ShowDialog();
                _event.Set();
            });
            _event.WaitOne();
        }

        public static void ShowForwardChatModal()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new TelegramChatsForwardSettings().ShowDialog();
            });
        }

        public static void ShowRecoverTradeFromMessage()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new RecoverTradeWindow().ShowDialog();
            });
        }

        /// <summary>
        /// Returns the window's DialogResult: true, false, or null if it closed without one.
        /// Task.Result blocks the caller until the main-thread callback has set that value.
        /// </summary>
        public static bool? ShowRatingPremiumWindowModal(IChatLink telegramChatLink, PremiumLinksV2 link)
        {
            var taskSource = new TaskCompletionSource<bool?>();
            ThreadManager.InvokeOnMainThread(() =>
            {
                var window = new RatingPremiumWindow(telegramChatLink, link);
                taskSource.TrySetResult(window.ShowDialog());
            });

            return taskSource.Task.Result;
        }

        public static void ShowRiskByTpWindowsModal()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // The risk window is given null as its argument.
                new TpRiskWindows(null).ShowDialog();
            });
        }

        public static void ShowTpSlOpenSettingCommand()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new EditTPSLOpenWindow().ShowDialog();
            });
        }

        /// <summary>
        /// Built and shown on the calling thread with no hand-off, so this must run on a thread
        /// that can own WPF windows. A DialogResult of null, as when the window is closed without a
        /// choice, counts as a refusal and gives false.
        /// </summary>
        public static bool ShowAutomaticSubmitTradeEULA()
        {
            var window = new GenericEULAWindow(Bot.Resources.UIResources.lblEULAUpdate, Bot.Resources.UIResources.EULAAutomaticSubmitTrade);
            window.ShowDialog();
            return window.DialogResult.HasValue ? window.DialogResult.Value : false;
        }

        /// <summary>
        /// Same pattern as ShowAutomaticSubmitTradeEULA with the TP/SL open text; an unset result
        /// gives false.
        /// </summary>
        public static bool ShowTPSlOpenEULA()
        {
            var window = new GenericEULAWindow(Bot.Resources.UIResources.lblEULAUpdate, Bot.Resources.UIResources.EULATpSlOpen);
            window.ShowDialog();
            return window.DialogResult.HasValue ? window.DialogResult.Value : false; ;
        }

        /// <summary>
        /// Same pattern again with the one-click mode text.
        /// </summary>
        public static bool ShowOneClickingModeEULA()
        {
            var window = new GenericEULAWindow(Bot.Resources.UIResources.lblEULAUpdate, Bot.Resources.UIResources.EULAOneClickingMode);
            window.ShowDialog();
            return window.DialogResult.HasValue ? window.DialogResult.Value : false;
        }

        public static void ShowBrokerAlisPairWindows()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // Show rather than ShowDialog makes the window modeless, so each call opens
                // another one and nothing waits for it.
                new BrokerAliasPairWindow().Show();
            });
        }

        public static void ShowEditPairWindowModal()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new EditPairModelWindows().ShowDialog();
            });
        }

        /// <summary>
        /// The new exception window is modeless, so the caller is not held while the user reads it.
        /// </summary>
        public static void ShowErrorWindows(Exception ex)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // Close runs before the field is overwritten so that the old window is not left
                // open with no reference to it.
                if (wndExceptionWindow != null)
                {
                    wndExceptionWindow.Close();
                    wndExceptionWindow = null;
                }

                wndExceptionWindow = new ExceptionWindow(ex);
                wndExceptionWindow.Show();
            });
        }

        public static void ShowLoggerWindows()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // Each call opens a further modeless log window; no reference to it is kept.
                new LogWindow().Show();
            });
        }

        public static void ShowMetatraderWizard()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new MetatraderWizardWindow().ShowDialog();
            });
        }

        public static void ShowRegistrationWindowsModal()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new RegistrationWindow().ShowDialog();
            });
        }

        /// <summary>
        /// With the default null, the support window opens with no exception attached.
        /// </summary>
        public static void ShowSendMessageToSupport(Exception? ex = null)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new SendSupportMessage(ex).Show();
            });
        }


        public static void ShowSettingsWindowModal()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new SettingsWindow().ShowDialog();
            });
        }

        public static void ShowTutorialModal(TutorialSteps steps = TutorialSteps.Langue)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // Starts the tutorial at the given step, TutorialSteps.Langue by default.
                new TutorialWindow(steps).ShowDialog();
            });
        }

        public static void ShowUpdateWindowAvailableModal(TelverexUpdateModel updateModel)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                var assembly = Assembly.GetEntryAssembly();
                // version is null when there is no entry assembly or its name carries no version;
                // UpdateWindow receives it as is.
                var version = assembly?.GetName()?.Version;

                if (wndUpdateWindow != null)
                {
                    wndUpdateWindow.Close();
                    wndUpdateWindow = null;
                }

                wndUpdateWindow = new UpdateWindow(version, updateModel);
                wndUpdateWindow.ShowDialog();
            });
        }

        /// <summary>
        /// Gives true only when the affirmative button is pressed; the negative button, or a main
        /// window that is not a MetroWindow, gives false. ShowModalMessageExternal blocks inside
        /// the callback until a choice is made, and the TaskCompletionSource carries that choice
        /// back to the awaiting caller.
        /// </summary>
        public static async Task<bool> ShowYesNoModal(string title, string message, string yes, string no)
        {
            var taskSource = new TaskCompletionSource<bool>();
            ThreadManager.InvokeOnMainThread(() =>
            {
                // The as-cast yields null both for a plain Window and for no main window at all.
                var window = Application.Current.MainWindow as MetroWindow;
                if (window != null)
                {
                    var removalResult = DialogManager.ShowModalMessageExternal(window, title, message, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings
                    {
                        AffirmativeButtonText = yes,
                        NegativeButtonText = no,
                        DialogMessageFontSize = (double)VisibilityConverter.Scale.Auto,
                        AnimateShow = true,
                        DefaultButtonFocus = MessageDialogResult.Affirmative
                    });

                    taskSource.TrySetResult(removalResult == MessageDialogResult.Affirmative);
                    // Returning here keeps the fallback false below from being reached after a
                    // real answer.
                    return;
                }

                taskSource.TrySetResult(false);
            });
            return await taskSource.Task;
        }

        public static async Task ShowMessageModal(string title, string message)
        {
            // The task completes only after the dialog is dismissed, because TrySetResult follows
            // the blocking ShowModalMessageExternal call.
            var taskSource = new TaskCompletionSource();
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                var window = Application.Current.MainWindow as MetroWindow;
                if (window != null)
                {
                    DialogManager.ShowModalMessageExternal(window, title, message, MessageDialogStyle.Affirmative, new MetroDialogSettings
                    {
                        AffirmativeButtonText = Bot.Resources.UIResources.lblGotIt,
                        DialogMessageFontSize = (double)VisibilityConverter.Scale.Auto,
                        DialogTitleFontSize = (double)VisibilityConverter.Scale.Auto,
                        AnimateShow = true,
                    });
                }

                // With no MetroWindow host, no dialog is shown and the caller goes on at once.
                taskSource.TrySetResult();
            });
            await taskSource.Task;
        }

        /// <summary>
        /// Same yes/no prompt, but shown through the given coordinator for the view tied to context
        /// rather than on the main window. There is no null check, so the coordinator must not be
        /// null.
        /// </summary>
        public static async Task<bool> ShowYesNoModal(IDialogCoordinator cordinator, object context, string title, string message, string yes, string no)
        {
            var taskSource = new TaskCompletionSource<bool>();
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                var removalResult = cordinator.ShowModalMessageExternal(context, title, message, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings
                {
                    AffirmativeButtonText = yes,
                    NegativeButtonText = no,
                    DialogMessageFontSize = (double)VisibilityConverter.Scale.Auto,
                    AnimateShow = true,
                    DefaultButtonFocus = MessageDialogResult.Affirmative
                });

                taskSource.TrySetResult(removalResult == MessageDialogResult.Affirmative);
            });
            return await taskSource.Task;
        }

        /// <summary>
        /// Asks for the MetaTrader account again (its password above all) after an upgrade.
        /// </summary>
        public static void ShowUpdateMetatraderWindowModal()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                new UpdateMetatraderWindow().ShowDialog();
            });
        }

        /// <summary>
        /// Reads every binding of the main window again from its view model, so that it shows the
        /// settings just changed.
        /// </summary>
        public static void RefreshMainWindow()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                if (Application.Current.MainWindow is MetroWindow window)
                    UpdateBindingTargets(window);
            });
        }

        /// <summary>
        /// Walks the logical tree depth first from element. GetLocalValueEnumerator lists each
        /// locally set property, and a binding counts as one. UpdateTarget makes each binding read
        /// its source again, while properties without a binding give null and are passed over by ?.
        /// </summary>
        private static void UpdateBindingTargets(DependencyObject element)
        {
            var values = element.GetLocalValueEnumerator();
            while (values.MoveNext())
                System.Windows.Data.BindingOperations.GetBindingExpressionBase(element, values.Current.Property)?.UpdateTarget();
            // Logical children can be plain objects such as strings, so only DependencyObjects are
            // visited. Parts found only in the visual tree, such as template contents, are not
            // reached.
            foreach (var child in LogicalTreeHelper.GetChildren(element))
            {
                if (child is DependencyObject dependencyObject)
                    UpdateBindingTargets(dependencyObject);
            }
        }

        public static void ExecuteOnMainThread(Action action)
        {
            // Hands action straight to ThreadManager.InvokeOnMainThread, with the same timing.
            ThreadManager.InvokeOnMainThread(action);
        }

        public static void ShowMessageBox(string message, string title)
        {
            // Argument order is message then title, matching MessageBox.Show; the button the user
            // presses is discarded.
            ThreadManager.InvokeOnMainThread(() => MessageBox.Show(message, title));
        }
    }
}
