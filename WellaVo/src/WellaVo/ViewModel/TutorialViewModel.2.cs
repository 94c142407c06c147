/*
 * Runs a step-by-step setup wizard: it holds the current step, exposes bindable text, flags, the
 * hosted view and four commands, and persists progress to SettingsManager. Next disables
 * navigation and runs NextStepAsync on the thread pool. That method validates the current step
 * through ValidateCurrentStepAsync, moves the step on, and rebuilds the hosted view on the UI
 * thread through ConfigureCurrentLicenceType, which also saves the step. Back takes the mirrored
 * path through PreviousStepAsync. Some validations move the step on by one themselves so that a
 * step is skipped, and going back skips the same steps. SetDialogCoordinator and SetState must be
 * called before the commands, because dialogs use the coordinator and several handlers read
 * Control.DataContext without a null check.
 */
using WellaVo.Command;
using WellaVo.Managers;
using LicenseManager = WellaVo.Managers.LicenseManager;
using WellaVo.Model;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.ViewModel.Views;
using WellaVo.Views.Tutorial;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public partial class TutorialViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Used for every dialog this class shows; it stays null until SetDialogCoordinator is
        /// called.
        /// </summary>
        private MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator;
        /// <summary>
        /// Raised by Skip and ContinueLater. Next on the last step also raises it, because it goes
        /// through Skip.
        /// </summary>
        public event System.Action? OnCloseWindows;
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Set to true when the MetatraderWizard step is shown and set back to false when that step
        /// is validated.
        /// </summary>
        public bool KeepFocus { get; set; }
        /// <summary>
        /// Passed to each RegistrationTutorialViewModel, so the registration view can ask this view
        /// model to show a dialog through OnShowMessage.
        /// </summary>
        private readonly EventHandler showMessageHandler;
        private string message;
        /// <summary>
        /// The wizard's position. The Next and Back background tasks write it, and so does code
        /// running on the UI thread.
        /// </summary>
        private TutorialSteps currentStep;
        /// <summary>
        /// Total number of distinct TutorialSteps values (Start names the first step again), used
        /// as the denominator of the step counter. The counter assumes the enum values run 0, 1, 2
        /// and so on with no gaps.
        /// </summary>
        private static readonly int stepCount = Enum.GetValues(typeof(TutorialSteps)).Cast<TutorialSteps>().Distinct().Count();
        private bool backIsEnabled;
        private ICommand backCommand;
        private bool nextIsEnabled;
        private ICommand nextCommand;
        private string nextString;
        private ICommand continueLaterCommand;
        private FrameworkElement control;
        private string currentStateString;
        private string title;
        private ICommand skipCommand;
        private bool skipContinueEnabled;
        private string smartTips;

        /// <summary>
        /// Leaves currentStep at the enum's default value and Control null; SetState builds the
        /// first view.
        /// </summary>
        public TutorialViewModel()
        {
            NextString = Bot.Resources.UIResources.butNext;
            NextIsEnabled = true;
            BackIsEnabled = true;
            SkipContinueEnabled = true;
            showMessageHandler += OnShowMessage;
        }

        public ICommand BackCommand
        {
            // Each command is created on first read and cached, so bindings always get the same
            // instance.
            get { return backCommand ??= new CommandHandler(new Action(Back)); }
        }
        public bool BackIsEnabled
        {
            get => backIsEnabled;
            set
            {
                backIsEnabled = value;
                OnPropertyChanged(nameof(BackIsEnabled));
            }
        }
        public ICommand ContinueLaterCommand
        {
            get { return continueLaterCommand ??= new CommandHandler(new Action(ContinueLater)); }
        }
        public FrameworkElement Control
        {
            get => control;
            set
            {
                control = value;
                OnPropertyChanged(nameof(Control));
            }
        }
        public string CurrentStateString
        {
            get => currentStateString;
            set
            {
                currentStateString = value;
                OnPropertyChanged(nameof(CurrentStateString));
            }
        }
        public string Message
        {
            get => message;
            set
            {
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public ICommand NextCommand
        {
            get { return nextCommand ??= new CommandHandler(new Action(Next)); }
        }

        public bool NextIsEnabled
        {
            get => nextIsEnabled;
            set
            {
                nextIsEnabled = value;
                OnPropertyChanged(nameof(NextIsEnabled));
            }
        }
        public string NextString
        {
            get => nextString;
            set
            {
                nextString = value;
                OnPropertyChanged(nameof(NextString));
            }
        }

        public ICommand SkipCommand
        {
            get { return skipCommand ??= new CommandHandler(new Action(Skip)); }
        }

        public string SmartTips
        {
            get => smartTips;
            set
            {
                smartTips = value;
                OnPropertyChanged(nameof(SmartTips));
            }
        }
        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        public bool SkipContinueEnabled
        {
            get => skipContinueEnabled;
            set
            {
                skipContinueEnabled = value;
                OnPropertyChanged(nameof(SkipContinueEnabled));
            }
        }
        /// <summary>
        /// Does nothing on the first step. Otherwise it disables both buttons so a second click
        /// cannot start an overlapping step change, and PreviousStepAsync enables them again.
        /// </summary>
        private void Back()
        {
            if (currentStep == TutorialSteps.Langue)
            {
                return;
            }

            NextIsEnabled = false;
            BackIsEnabled = false;

            Task.Run(PreviousStepAsync);
        }
        private async Task PreviousStepAsync()
        {
            // The steps that validation skips going forward (Telegram when connected, License when
            // registered) are skipped going back too, from later to earlier.
            currentStep -= 1;

            // Example: going back from TransfertChats lands on Telegram, and if Telegram is
            // connected, one more step back lands on MetatraderWizard.
            if (currentStep == TutorialSteps.Telegram && TelegramClientManager.IsConnected)
                currentStep -= 1;

            // Example: going back from MetatraderWizard lands on License, and if a licence is
            // registered, one more step back lands on Intro.
            if (currentStep == TutorialSteps.License && await LicenseManager.IsRegisteredAsync())
                currentStep -= 1;

            // Control and the bound properties belong to WPF objects, so the view is rebuilt on
            // the UI thread.
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                // The Telegram step left by Back is released, as Next releases it.
                if (Control.DataContext is TelegramLoginViewModel telegramLogin)
                {
                    telegramLogin.Dispose();
                }
                BackIsEnabled = true;
                // BackIsEnabled is set first so that the Langue case inside
                // ConfigureCurrentLicenceType can turn it off again.
                ConfigureCurrentLicenceType();
                NextIsEnabled = true;
            });
        }
        /// <summary>
        /// Item1 of the registration result is the success flag, Item2 the message shown to the
        /// user and Item3 the result code. The flag is stored in LicenseManager.IsRegistered and
        /// returned, so NextStepAsync advances past License only when registration succeeds.
        /// </summary>
        public async Task<bool> Register(string email, string license)
        {
            bool result;

            var registerResult = await LicenseManager.TryRegisterLicense(email, license);
            LicenseManager.IsRegistered = registerResult.Item1;

            if (registerResult.Item1)
            {
                await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblSuccess, registerResult.Item2, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            }
            else
            {
                await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, registerResult.Item2, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            }

            // This runs after the dialog is closed. A licence already registered elsewhere reveals
            // the unregister option on the registration view, which must be done on the UI thread.
            if (registerResult.Item3 == RestClientBotty.Result.LicenseExists)
            {
                await ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    if (Control.DataContext is RegistrationTutorialViewModel registration)
                    {
                        registration.SetUnregisterVisibility(Visibility.Visible);
                    }
                });
            }

            result = registerResult.Item1;
            return result;
        }
        /// <summary>
        /// Must be called before any command or Register runs, since all of them show dialogs
        /// through this coordinator.
        /// </summary>
        public void SetDialogCoordinator(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinators)
        {
            dialogCoordinator = dialogCoordinators;
        }
        /// <summary>
        /// Marks the tutorial as pending and shows the given step. A saved Telegram step is moved
        /// back to MetatraderWizard, whose validation connects Telegram first and skips the
        /// Telegram step when the connection succeeds.
        /// </summary>
        public void SetState(TutorialSteps step)
        {
            SettingsManager.Options.TutorialPending = true;
            if (step == TutorialSteps.Telegram)
            {
                step--;
            }
            currentStep = step;
            ConfigureCurrentLicenceType();
            SettingsManager.SaveSettings();
        }
        /// <summary>
        /// Every setter in this class passes its name explicitly. CallerMemberName only fills the
        /// name when it is left out.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Builds the hosted view, title, tips and message for currentStep, then saves the step, so
        /// every view change is persisted. Example: a step whose value is 3, with stepCount 8, gets
        /// lblStep followed by "4/8".
        /// </summary>
        private void ConfigureCurrentLicenceType()
        {
            // Set first because every Title below is built from CurrentStateString.
            CurrentStateString = $"{Bot.Resources.UIResources.lblStep}{(int)currentStep + 1}/{stepCount}";

            switch (currentStep)
            {
                case TutorialSteps.Langue:
                    {
                        // Overrides the BackIsEnabled = true set by the callers, because there is
                        // no step before this one.
                        BackIsEnabled = false;
                        Control = new LanguageSettingsView();
                        SmartTips = Bot.Resources.UIResources.lblTipsLangue;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.gbLanguage}";
                        Message = Bot.Resources.UIResources.lblTutorialLanguageMessage;
                        break;
                    }
                case TutorialSteps.Intro:
                    {
                        // The tutorial link uses the French page when the interface language is
                        // French and the English page otherwise.
                        Control = new HyperlinkView()
                        {
                            DataContext = new HyperlinkViewModel(Bot.Resources.UIResources.butGetCheapVPS, SettingsManager.Options.LocalizationLanguage == Model.Enums.Language.French ? Utils.Const.VPS_TUTO_FR : Utils.Const.VPS_TUTO_EN, Utils.Const.EXTENSION_HTML, null, null, null)
                        };
                        SmartTips = Bot.Resources.UIResources.lblTipsIntro;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.gbVPS}";
                        Message = Bot.Resources.UIResources.lblTutorialIntroduction;
                        break;
                    }
                case TutorialSteps.License:
                    {
                        // Each visit creates a new registration view model wired to this view
                        // model's message handler.
                        Control = new RegistrationView() { DataContext = new RegistrationTutorialViewModel(showMessageHandler) };
                        SmartTips = Bot.Resources.UIResources.helpLicense;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.lblLicense}";
                        Message = Bot.Resources.UIResources.lblTutorialMessageRegistration;
                        break;
                    }
                case TutorialSteps.MetatraderWizard:
                    {
                        Control = new MetatraderWizardView();
                        SmartTips = Bot.Resources.UIResources.lblMetatraderWizardTips;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.butConnectToMt4}";
                        Message = Bot.Resources.UIResources.lblTutorialMetatraderMessage;
                        // The view model is taken from the new view's DataContext; it is null when
                        // the view does not supply a MetatraderWizardViewModel.
                        MetatraderWizardViewModel? metatraderWizardControl = Control.DataContext as MetatraderWizardViewModel;
                        KeepFocus = true;
                        bool isNotNull = metatraderWizardControl != null;
                        if (isNotNull)
                        {
                            // Removing the handler before adding it keeps exactly one subscription
                            // on this instance, even if the step is configured more than once.
                            metatraderWizardControl.TaskIsRunning -= OnTrigged;
                            metatraderWizardControl.TaskIsRunning += OnTrigged;
                        }
                        break;
                    }
                case TutorialSteps.Telegram:
                    {
                        Control = new TelegramLoginView();
                        SmartTips = Bot.Resources.UIResources.lblTipsTelegramLogin;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.gbTelegramLogin}";
                        Message = Bot.Resources.UIResources.lblTutorialMessageTelegramLogin;
                        break;
                    }
                case TutorialSteps.TransfertChats:
                    {
                        Control = new TransfertChatView();
                        SmartTips = Bot.Resources.UIResources.lblTipsChannelTransfert;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.gbChannelTransfer}";
                        Message = Bot.Resources.UIResources.lblTutorialMessageChannelTransfert;
                        break;
                    }
                case TutorialSteps.MonneyManagement:
                    {
                        Control = new ImageView() { DataContext = new ImageViewModel(Utils.Const.PicturesMonneyManagementFileName) };
                        SmartTips = Bot.Resources.UIResources.lblTipsStrategy;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.gbMoneyManagement}";
                        Message = Bot.Resources.UIResources.lblTutorialMessageStrategy;
                        // Resets the label to Next, because going back from SmartIxtario would
                        // otherwise keep its Finish label.
                        NextString = Bot.Resources.UIResources.butNext;
                        break;
                    }
                case TutorialSteps.SmartIxtario:
                    {
                        Control = new ImageView() { DataContext = new ImageViewModel(Utils.Const.PicturesSmartIxtarioFileName) };
                        SmartTips = Bot.Resources.UIResources.lblTipsStrategy;
                        Title = $"{CurrentStateString}{Bot.Resources.UIResources.gbSmartIxtario}";
                        Message = Bot.Resources.UIResources.lblTutorialMessageStrategy2;
                        // On this last step Next finishes the tutorial through Skip instead of
                        // advancing.
                        NextString = Bot.Resources.UIResources.butFinish;
                        break;
                    }
            }

            // Saved after every change of view, so a restart resumes at the step that was last
            // shown.
            SettingsManager.Options.CurrentTutorialStep = currentStep;
            SettingsManager.SaveSettings();
        }
        /// <summary>
        /// While the wizard reports a running task, Next, Back, Skip and Continue are all disabled.
        /// The change is made on the UI thread because these properties are bound.
        /// </summary>
        private void OnTrigged(bool isRunning)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                NextIsEnabled = !isRunning;
                BackIsEnabled = !isRunning;
                SkipContinueEnabled = !isRunning;
            });
        }
        /// <summary>
        /// Ignores any EventArgs that are not EventArgShowMessage. The dialog is not awaited.
        /// </summary>
        private void OnShowMessage(object sender, EventArgs e)
        {
            if (e is EventArgShowMessage showMessage)
            {
                dialogCoordinator.ShowMessageAsync(this, showMessage.Title, showMessage.Message, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            }
        }
        /// <summary>
        /// Runs on a pool thread started by Next. It returns false to keep the user on the current
        /// step. Some cases add one to currentStep themselves, so the increment in NextStepAsync
        /// then skips a step. Example: on Intro with a licence registered, currentStep becomes
        /// License here and MetatraderWizard after the increment.
        /// </summary>
        private async Task<bool> ValidateCurrentStepAsync()
        {
            switch (currentStep)
            {
                case TutorialSteps.Langue:
                    {
                        // Saving touches the hosted view, so it runs on the UI thread.
                        await ThreadManager.InvokeOnMainThreadAsync(SaveLanguage);
                        return true;
                    }
                case TutorialSteps.Intro:
                    {
                        if (LicenseManager.IsRegisteredAsync().Result)
                        {
                            currentStep = currentStep + 1;
                        }
                        return true;
                    }
                case TutorialSteps.License:
                    {
                        // Both values stay empty when the hosted view has no
                        // RegistrationTutorialViewModel, and Register is still called with them.
                        string email = string.Empty;
                        string license = string.Empty;
                        await ThreadManager.InvokeOnMainThreadAsync(() =>
                        {
                            if (Control.DataContext is RegistrationTutorialViewModel registration)
                            {
                                email = registration.Email;
                                license = registration.License;
                            }
                        });
                        // Register shows its own success or error dialog, so a failure needs no
                        // further message here.
                        return await Register(email, license);
                    }
                case TutorialSteps.MetatraderWizard:
                    {
                        KeepFocus = false;
                        // Tries to connect Telegram before the Telegram step; if the connection
                        // succeeds, that step is skipped.
                        await TelegramClientManager.PreConnectionTelegram();
                        if (TelegramClientManager.IsConnected)
                        {
                            currentStep = currentStep + 1;
                        }
                        return true;
                    }
                case TutorialSteps.Telegram:
                    {
                        // Keeps the user on the Telegram login step until a connection exists.
                        if (!TelegramClientManager.IsConnected)
                        {
                            await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, Bot.Resources.UIResources.lblTelegramIsNotConnected, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
                            return false;
                        }

                        await ThreadManager.InvokeOnMainThreadAsync(() =>
                        {
                            if (Control.DataContext is TelegramLoginViewModel telegramLogin)
                            {
                                telegramLogin.Dispose();
                            }
                        });
                        return true;
                    }
                default:
                    return true;
            }
        }
        /// <summary>
        /// The language is read before Save so that a change can be detected. After a change, the
        /// user is told, and the app starts a new instance of its own executable, shuts down and
        /// then kills its own process.
        /// </summary>
        private async void SaveLanguage()
        {
            var language = SettingsManager.Options.LocalizationLanguage;
            if (Control.DataContext is ISave saveControl)
            {
                saveControl.Save();
            }

            if (language != SettingsManager.Options.LocalizationLanguage)
            {
                await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblLanguage, Bot.Resources.UIResources.lblIxtarioWillRebootToChangeTheLanguage, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
                App.IsRestarting = true;
                System.Diagnostics.Process.Start(Process.GetCurrentProcess().MainModule.FileName);
                Application.Current.Shutdown();
                Process.GetCurrentProcess().Kill();
            }
        }
        /// <summary>
        /// Ends the tutorial: it clears the pending flag and resets the saved step to Langue, so a
        /// later run of the tutorial starts from the beginning. The analytics message is sent on
        /// the thread pool without being awaited, so it never delays closing.
        /// </summary>
        private void Skip()
        {
            SettingsManager.Options.TutorialPending = false;
            SettingsManager.Options.CurrentTutorialStep = TutorialSteps.Langue;
            SettingsManager.SaveSettings();
            _ = Task.Run(() =>
            {
                TelegramClientManager.SendCustomMessage(AnalyticsManager.GenerateBotTest());
            });
            OnCloseWindows?.Invoke();
        }
        /// <summary>
        /// On the last step Next finishes the tutorial. Otherwise it disables navigation and runs
        /// NextStepAsync on the thread pool.
        /// </summary>
        private void Next()
        {
            if (currentStep == TutorialSteps.SmartIxtario)
            {
                Skip();
                return;
            }

            NextIsEnabled = false;
            BackIsEnabled = false;
            // The continuation runs only when NextStepAsync throws. It enables the buttons again
            // and shows the innermost exception's message. The success and validation-failure
            // paths enable the buttons inside NextStepAsync.
            _ = Task.Run(NextStepAsync).ContinueWith(t => ThreadManager.InvokeOnMainThread(() =>
            {
                NextIsEnabled = true;
                // Back stays disabled on the first step, matching ConfigureCurrentLicenceType.
                BackIsEnabled = currentStep != TutorialSteps.Langue;
                dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError, t.Exception!.GetBaseException().Message, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            }), TaskContinuationOptions.OnlyOnFaulted);
        }
        private async Task NextStepAsync()
        {
            bool result = await ValidateCurrentStepAsync();
            if (result == false)
            {
                // On failure Next and Back are re-enabled and the step is left as it was, so the
                // user can correct the input and retry.
                await ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    NextIsEnabled = true;
                    BackIsEnabled = currentStep != TutorialSteps.Langue;
                });
                return;
            }

            // Added after a successful validation. Together with an increment inside the
            // validation, the step can move on by two.
            currentStep = currentStep + 1;
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                BackIsEnabled = true;
                ConfigureCurrentLicenceType();
                NextIsEnabled = true;
            });
        }

        /// <summary>
        /// Saves the current step so the tutorial resumes there, tells the user to restart the app,
        /// then closes the window. A Telegram step is saved as the step before it, as in SetState.
        /// </summary>
        private async void ContinueLater()
        {
            if (currentStep == TutorialSteps.Telegram)
            {
                currentStep--;
            }

            SettingsManager.Options.CurrentTutorialStep = currentStep;
            SettingsManager.SaveSettings();
            await dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblLanguage, Bot.Resources.UIResources.lblRestartIxtarioToContinue, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            OnCloseWindows?.Invoke();
        }
    }
}
