/*
 * Drives a step-by-step setup wizard in WPF. SetState picks a step, and UpdateVisualState builds
 * that step's view, tip, title and message, then saves the step to the settings. The Next and Back
 * commands validate or skip steps on a worker thread, then switch back to the UI thread through
 * ThreadManager before touching bound properties. Some steps are jumped over depending on license,
 * Telegram or MetaTrader state. Skip, Finish and Continue Later persist progress and raise
 * OnCloseWindows so the host can close the window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.Views;
using WellaVo.Views.Tutorial;
using MetatraderApi;
using RestClientIxtario;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// Call SetDialogCoordinator before any navigation, because registration, validation errors and
    /// restart notices all show dialogs through it.
    /// </summary>
    public class TutorialViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Counts every value of the step enum, so the "n of total" counter grows by itself when a
        /// step is added.
        /// </summary>
        private static readonly int NumberOfSteps = Enum.GetValues(typeof(TutorialSteps)).Length;

        private const string StepSeparator = "";
        private const string StepCountSeparator = "";
        private const string MoneyManagementImagePath = "";
        private const string SmartIxtarioImagePath = "";

        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Turned on when the MetaTrader wizard step is shown and off again when that step is
        /// validated.
        /// </summary>
        public bool KeepFocus { get; set; } = false;

        private bool _backIsEnabled;
        /// <summary>
        /// Passed to each RegistrationTutorialViewModel so the registration view can ask this class
        /// to show a dialog.
        /// </summary>
        private readonly EventHandler EventShowMessage;
        private ICommand _backCommand;
        private ICommand _continueLaterCommand;
        private FrameworkElement _control;
        private string _currentStateString;
        private TutorialSteps _currentStep;
        private IDialogCoordinator _dialogCoordinator;
        private string _message;
        private ICommand _nextCommand;
        private bool _nextIsEnabled;
        private string _nextString;
        private ICommand _skipCommand;
        private string _smartTips;
        private string _title;
        private bool _skipContinueEnabled;

        /// <summary>
        /// Wires the message event to its handler and starts with all navigation buttons enabled
        /// and the Next label set to its default.
        /// </summary>
        public TutorialViewModel()
        {
            EventShowMessage += OnShowMessage;
            BackIsEnabled = true;
            SkipContinueEnabled = true;
            NextIsEnabled = true;
            NextString = UIResources.butNext;
        }

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public ICommand BackCommand => _backCommand ??= new CommandHandler(GoBack);

        public bool BackIsEnabled
        {
            get => _backIsEnabled;
            set
            {
                _backIsEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool SkipContinueEnabled
        {
            get => _skipContinueEnabled;
            set
            {
                _skipContinueEnabled = value;
                OnPropertyChanged();
            }
        }

        public ICommand ContinueLaterCommand => _continueLaterCommand ??= new CommandHandler(ContinueLater);

        public FrameworkElement Control
        {
            get => _control;
            set
            {
                _control = value;
                OnPropertyChanged();
            }
        }

        public string CurrentStateString
        {
            get => _currentStateString;
            set
            {
                _currentStateString = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged();
            }
        }

        public ICommand NextCommand => _nextCommand ??= new CommandHandler(GoNext);

        public bool NextIsEnabled
        {
            get => _nextIsEnabled;
            set
            {
                _nextIsEnabled = value;
                OnPropertyChanged();
            }
        }

        public string NextString
        {
            get => _nextString;
            set
            {
                _nextString = value;
                OnPropertyChanged();
            }
        }

        public ICommand SkipCommand => _skipCommand ??= new CommandHandler(Skip);

        public string SmartTips
        {
            get => _smartTips;
            set
            {
                _smartTips = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Registers the license and stores the outcome in LicenseManager.IsRegistered. It shows a
        /// success or error dialog with the server's message and returns the success flag, which
        /// lets validation block the step on failure.
        /// </summary>
        public async Task<bool> Register(string email, string license)
        {
            var (success, message, result) = await LicenseManager.TryRegisterLicense(email, license);

            LicenseManager.IsRegistered = success;

            await _dialogCoordinator.ShowMessageAsync(this, success ? UIResources.lblSuccess : UIResources.lblError, message, MessageDialogStyle.Affirmative);

            // For a free trial, the registration view model is told to show its unregister
            // control. Control is read on the UI thread because this code may run on a worker
            // thread.
            if (result == RestClientIxtario.Result.FreeTrialRegistered)
            {
                await ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    if (Control.DataContext is RegistrationTutorialViewModel vm)
                        vm.SetUnregisterVisibility(Visibility.Visible);
                });
            }

            return success;
        }

        /// <summary>
        /// Checks the current step before Next moves on. Returning false keeps the wizard on this
        /// step. Some branches also advance _currentStep themselves, and GoNextAsync then adds one
        /// more, so those branches skip steps.
        /// </summary>
        private async Task<bool> ValidateCurrentStepAsync()
        {
            // The language step has no failure path. It saves the choice and may restart the
            // application.
            if (_currentStep == TutorialSteps.Langue)
                await ThreadManager.InvokeOnMainThreadAsync(SaveLanguageAndRestartIfChanged);

            else if (_currentStep == TutorialSteps.Intro)
            {
                // When a license is already registered, the step is bumped here and GoNextAsync
                // bumps it again, so the License step is skipped.
                if (await LicenseManager.IsRegisteredAsync())
                    _currentStep += 1;

                return true;
            }

            else if (_currentStep == TutorialSteps.License)
            {
                // Email and license are copied out on the UI thread because they belong to the
                // view's data context.
                string mail = string.Empty;
                string license = string.Empty;

                await ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    if (Control.DataContext is RegistrationTutorialViewModel vm)
                    {
                        mail = vm.Email;
                        license = vm.License;
                    }
                });

                if (!await Register(mail, license))
                    return false;
            }

            else if (_currentStep == TutorialSteps.MetatraderWizard)
            {
                // With IsDalnoVel set, this adds 2, and GoNextAsync then adds 1, so the step moves
                // three places ahead in the enum.
                if (LicenseManager.IsDalnoVel)
                {
                    _currentStep += 2;
                    return true;
                }

                KeepFocus = false;

                // A connected Telegram client makes the Telegram step redundant, so one extra step
                // is skipped.
                if (TelegramClientManager.IsConnected || LicenseManager.IsDalnoVel)
                    _currentStep++;
            }
            else if (_currentStep == TutorialSteps.Telegram)
            {
                if (!TelegramClientManager.IsConnected)
                {
                    await _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblTelegramIsNotConnected, MessageDialogStyle.Affirmative);
                    return false;
                }

                // The Telegram login view model is disposed before its view is replaced by the
                // next step.
                await ThreadManager.InvokeOnMainThreadAsync(CloseTelegramWindow);
            }

            return true;
        }

        public void SetDialogCoordinator(IDialogCoordinator dialogCoordinators)
        {
            _dialogCoordinator = dialogCoordinators;
        }

        /// <summary>
        /// Sets the step to resume at and marks the tutorial as pending. A saved Telegram step
        /// resumes one step earlier, matching ContinueLater, so the wizard never starts directly on
        /// the Telegram login.
        /// </summary>
        public void SetState(TutorialSteps step)
        {
            SettingsManager.Options.TutorialPending = true;

            if (step == TutorialSteps.Telegram)
                step--;

            _currentStep = step;

            UpdateVisualState();

            SettingsManager.SaveSettings();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler is null)
                return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void UpdateVisualState()
        {
            // Shows a 1-based position: a step whose enum value is 2 is displayed as 3 out of
            // NumberOfSteps.
            CurrentStateString = $"{UIResources.lblStep}{StepSeparator}{(int)_currentStep + 1}{StepCountSeparator}{NumberOfSteps}";

            switch (_currentStep)
            {
                case TutorialSteps.Langue:
                    // Back is off on the first step. GoBack also refuses to go below it.
                    BackIsEnabled = false;
                    Control = new LanguageSettingsView();
                    SmartTips = UIResources.lblTipsLangue;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.gbLanguage}";
                    Message = UIResources.lblTutorialLanguageMessage;
                    break;
                case TutorialSteps.Intro:
                    Control = new HyperlinkView()
                    {
                        DataContext = new HyperlinkViewModel(Bot.Resources.UIResources.butGetCheapVPS, SettingsManager.Options.LocalizationLanguage == Language.French ? Const.VPS_TUTO_FR : Const.VPS_TUTO_EN, Const.EXTENSION_HTML, null, null, null)
                    };
                    SmartTips = Bot.Resources.UIResources.lblTipsIntro;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.gbVPS}";
                    Message = UIResources.lblTutorialIntroduction;
                    break;
                case TutorialSteps.License:
                    Control = new RegistrationView() { DataContext = new RegistrationTutorialViewModel(EventShowMessage) };
                    SmartTips = UIResources.helpLicense;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.lblLicense}";
                    Message = UIResources.lblTutorialMessageRegistration;
                    break;
                case TutorialSteps.MetatraderWizard:
                    Control = new MetatraderWizardView();
                    SmartTips = Bot.Resources.UIResources.lblMetatraderWizardTips;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.butConnectToMt4}";
                    Message = UIResources.lblTutorialMetatraderMessage;
                    // Each step creates a fresh view and view model, so earlier input is not kept
                    // when the user navigates back.
                    KeepFocus = true;

                    if (Control.DataContext is MetatraderWizardViewModel vm)
                    {
                        // Removing before adding keeps at most one subscription of this handler on
                        // the wizard view model.
                        vm.TaskIsRunning -= VM_TaskIsRunning;
                        vm.TaskIsRunning += VM_TaskIsRunning;
                    }
                    break;

                case TutorialSteps.Telegram:

                    Control = new TelegramLoginView();
                    SmartTips = Bot.Resources.UIResources.lblTipsTelegramLogin;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.gbTelegramLogin}";
                    Message = UIResources.lblTutorialMessageTelegramLogin;
                    break;

                case TutorialSteps.TransfertChats:
                    Control = new TransfertChatView();
                    SmartTips = Bot.Resources.UIResources.lblTipsChannelTransfert;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.gbChannelTransfer}";
                    Message = UIResources.lblTutorialMessageChannelTransfert;
                    break;

                case TutorialSteps.MonneyManagement:
                    Control = new ImageView() { DataContext = new ImageViewModel(MoneyManagementImagePath) };
                    SmartTips = Bot.Resources.UIResources.lblTipsStrategy;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.gbMoneyManagement}";
                    Message = UIResources.lblTutorialMessageStrategy;
                    // The label is reset here so that going back from the last step turns Finish
                    // into Next again.
                    NextString = Bot.Resources.UIResources.butNext;
                    break;

                case TutorialSteps.SmartIxtario:
                    Control = new ImageView() { DataContext = new ImageViewModel(SmartIxtarioImagePath) };
                    SmartTips = Bot.Resources.UIResources.lblTipsStrategy;
                    Title = $"{CurrentStateString}{StepSeparator}{UIResources.gbSmartIxtario}";
                    Message = UIResources.lblTutorialMessageStrategy2;
                    // On the last step Next acts as Finish, and GoNext routes it to Skip.
                    NextString = Bot.Resources.UIResources.butFinish;
                    break;
            }

            // Saved after every change so that a restart resumes on the step that was last shown.
            SettingsManager.Options.CurrentTutorialStep = _currentStep;
            SettingsManager.SaveSettings();
        }

        /// <summary>
        /// While the MetaTrader wizard reports a running task, all navigation is disabled. The
        /// update is marshalled to the UI thread because the event may be raised elsewhere.
        /// </summary>
        private void VM_TaskIsRunning(bool isRunning)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                NextIsEnabled = !isRunning;
                BackIsEnabled = !isRunning;
                SkipContinueEnabled = !isRunning;
            });
        }

        /// <summary>
        /// Both buttons are disabled first so that repeated clicks cannot start several step
        /// changes while the background work runs.
        /// </summary>
        private void GoBack()
        {
            if (_currentStep == TutorialSteps.Langue)
                return;

            NextIsEnabled = false;
            BackIsEnabled = false;

            Task.Run(GoBackAsync);
        }

        /// <summary>
        /// Steps back once, then undoes skips that forward navigation would make. The checks run
        /// from later steps to earlier ones, so one press can fall through several steps. For
        /// example, landing on Telegram with a connected client moves back one more, and if that is
        /// MetatraderWizard with MetaTrader connected, it moves back again.
        /// </summary>
        private async Task GoBackAsync()
        {
            _currentStep -= 1;

            if (_currentStep == TutorialSteps.Telegram && TelegramClientManager.IsConnected)
                _currentStep -= 1;

            if (_currentStep == TutorialSteps.TransfertChats && LicenseManager.IsDalnoVel)
                _currentStep -= 2;

            if (_currentStep == TutorialSteps.MetatraderWizard && MetaTraderManager.IsConnected)
                _currentStep -= 1;

            if (_currentStep == TutorialSteps.License && await LicenseManager.IsRegisteredAsync())
                _currentStep -= 1;

            await ThreadManager.InvokeOnMainThreadAsync(ShowPreviousStep);
        }

        /// <summary>
        /// Back is enabled before the redraw so that UpdateVisualState can still turn it off on the
        /// first step.
        /// </summary>
        private void ShowPreviousStep()
        {
            BackIsEnabled = true;
            UpdateVisualState();
            NextIsEnabled = true;
        }

        private void CloseTelegramWindow()
        {
            // Only a Telegram login view model is disposed. Any other data context is left as is.
            if (Control.DataContext is not TelegramLoginViewModel viewModel)
                return;

            viewModel.Dispose();
        }

        /// <summary>
        /// Ignores event arguments that are not EventArgShowMessage. The dialog is not awaited.
        /// </summary>
        private void OnShowMessage(object sender, EventArgs e)
        {
            if (e is not EventArgShowMessage eventArg)
                return;

            _dialogCoordinator.ShowMessageAsync(this, eventArg.Title, eventArg.Message, MessageDialogStyle.Affirmative);
        }

        /// <summary>
        /// Compares the language before and after the language view model saves. If it changed, it
        /// warns the user, flags the app as restarting, starts a new copy of the current
        /// executable, then shuts down and kills this process.
        /// </summary>
        private async void SaveLanguageAndRestartIfChanged()
        {
            Language previousLanguage = SettingsManager.Options.LocalizationLanguage;

            if (Control.DataContext is ISave vm)
                vm.Save();

            if (previousLanguage == SettingsManager.Options.LocalizationLanguage)
                return;

            await _dialogCoordinator.ShowMessageAsync(this, UIResources.lblLanguage, UIResources.lblIxtarioWillRebootToChangeTheLanguage, MessageDialogStyle.Affirmative);

            App.IsRestarting = true;
            Process.Start(Process.GetCurrentProcess().MainModule.FileName);
            Application.Current.Shutdown();
            Process.GetCurrentProcess().Kill();
        }

        private void GoNext()
        {
            // The last step has nothing to validate, so Next finishes the tutorial the same way
            // Skip does.
            if (_currentStep == TutorialSteps.SmartIxtario)
            {
                Skip();
                return;
            }

            NextIsEnabled = false;
            BackIsEnabled = false;

            // Validation runs on the thread pool. If it throws, the continuation re-enables the
            // buttons and shows the innermost exception's message, which keeps the wizard usable
            // after an error.
            _ = Task.Run(GoNextAsync).ContinueWith(t => ThreadManager.InvokeOnMainThread(() =>
            {
                EnableNext();
                _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, t.Exception!.GetBaseException().Message, MessageDialogStyle.Affirmative);
            }), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// A failed validation only re-enables the buttons and stays on the step. Success moves
        /// forward by one, on top of any skip already applied during validation.
        /// </summary>
        private async Task GoNextAsync()
        {
            if (!await ValidateCurrentStepAsync())
            {
                await ThreadManager.InvokeOnMainThreadAsync(EnableNext);
                return;
            }

            _currentStep += 1;

            await ThreadManager.InvokeOnMainThreadAsync(ShowNextStep);
        }

        private void ShowNextStep()
        {
            BackIsEnabled = true;
            UpdateVisualState();
            NextIsEnabled = true;
        }

        /// <summary>
        /// Restores the buttons after a failed or faulted Next, keeping Back disabled on the first
        /// step.
        /// </summary>
        private void EnableNext()
        {
            BackIsEnabled = _currentStep != TutorialSteps.Langue;
            NextIsEnabled = true;
        }

        /// <summary>
        /// Marks the tutorial as done and resets the saved step to the first one, so a later
        /// SetState starts fresh. It sends the analytics message on a background task without
        /// awaiting it, then asks the host to close.
        /// </summary>
        private void Skip()
        {
            SettingsManager.Options.TutorialPending = false;
            SettingsManager.Options.CurrentTutorialStep = TutorialSteps.Langue;
            SettingsManager.SaveSettings();

            Task.Run(() =>
            {
                TelegramClientManager.SendCustomMessage(AnalyticsManager.GenerateBotTest());
            });

            OnCloseWindows?.Invoke();
        }

        /// <summary>
        /// Saves the current step so the tutorial can resume later, shows a restart notice, and
        /// closes only after the dialog is dismissed.
        /// </summary>
        private async void ContinueLater()
        {
            // The Telegram step is stored as the step before it, the same mapping SetState applies
            // when resuming.
            if (_currentStep == TutorialSteps.Telegram)
                _currentStep -= 1;

            SettingsManager.Options.CurrentTutorialStep = _currentStep;
            SettingsManager.SaveSettings();

            await _dialogCoordinator.ShowMessageAsync(this, UIResources.lblLanguage, UIResources.lblRestartIxtarioToContinue, MessageDialogStyle.Affirmative);

            OnCloseWindows?.Invoke();
        }
    }
}
