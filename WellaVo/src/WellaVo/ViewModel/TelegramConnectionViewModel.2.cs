/*
 * Runs a multi-step phone login for a Telegram client from a WPF window. Each command starts its
 * work on the thread pool and calls a TelegramClientManager step method. The returned
 * authorization state goes into one shared nullable field, and visibility and message changes are
 * sent back through the application dispatcher. The constructor loads country names and dialing
 * codes in the background; choosing a country fills in its code, and the first step joins that
 * code to the typed number. Phone details are saved to settings after every first-step attempt,
 * and the close event is raised when a later step reports Connected.
 */
#region Using Directives

using WellaVo.Command;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TelegramWrapper.Model;

#endregion

namespace WellaVo.ViewModel
{
    /// <summary>
    /// View model for the phone-login dialog: a first step sends the phone number, a second step
    /// sends the login code, and an optional password step follows. Visibility properties decide
    /// which step is shown, and OnCloseWindows fires once the state becomes Connected.
    /// </summary>
    public class TelegramConnectionViewModel : INotifyPropertyChanged
    {
        #region Property

        #region Private

        /// <summary>
        /// Null until a step has stored a result; every step writes it, so the first step's check
        /// can see a value left from an earlier attempt.
        /// </summary>
        private AuthorizationStateBotty? _authorizationState;

        private ICommand _clearCacheCommand;
        private Visibility _clearCacheVisibility;
        private string _countryCodeNumber;
        /// <summary>
        /// Both dictionaries are keyed the same way: this one maps a key to a country name and the
        /// telephone one maps the same key to a dialing code. They are null until the constructor's
        /// background task assigns them.
        /// </summary>
        private Dictionary<string, string> _countryDictionaryPhone;
        private Dictionary<string, string> _countryDictionaryTelephone;
        private string _errorMesage;


        private Visibility _errorMessageVisibility;
        private ICommand _firstStepCommand;
        private Visibility _firstStepVisibility;
        private ICommand _passwordStepCommand;
        private Visibility _passwordStepVisibility;
        private ICommand _secondStepCommand;


        private Visibility _secondStepVisibility;

        private string _selectedCountry;
        private bool _sendButtonEnabled;
        private string _sendCode;
        private string _telephoneNumber;

        #endregion

        #region Protected

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public

        /// <summary>
        /// Raised when login reaches Connected; the view closes the window in response.
        /// </summary>
        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand ClearCacheCommand
        {
            // Built once on first read and cached, so every binding gets the same command
            // instance; the other command properties follow the same pattern.
            get => _clearCacheCommand ?? (_clearCacheCommand = new CommandHandler(ClearCacheCommandHandle));
        }

        public Visibility ClearCacheVisibility
        {
            get => _clearCacheVisibility;
            set
            {
                _clearCacheVisibility = value;
                OnPropertyChanged();
            }
        }

        public string CountryCodeNumber
        {
            get => _countryCodeNumber;
            set
            {
                _countryCodeNumber = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> CountryList { get; set; } = new ObservableCollection<string>();

        public string ErrorMesage
        {
            get => _errorMesage;
            set
            {
                // Null and empty both count as no message: the error text and the clear-cache
                // button are hidden together.
                if (string.IsNullOrEmpty(value))
                {
                    ErrorMessageVisibility = Visibility.Collapsed;
                    ClearCacheVisibility = Visibility.Collapsed;
                }
                else
                {
                    ErrorMessageVisibility = Visibility.Visible;
                    // Clearing the cache is offered only while the phone-number step is on screen.
                    // An error on a later step shows the text without the button.
                    if (FirstStepVisibility == Visibility.Visible)
                        ClearCacheVisibility = Visibility.Visible;
                }

                _errorMesage = value;
                OnPropertyChanged();
            }
        }

        public Visibility ErrorMessageVisibility
        {
            get => _errorMessageVisibility;
            set
            {
                _errorMessageVisibility = value;
                OnPropertyChanged();
            }
        }

        public ICommand FirstStepCommand
        {
            get => _firstStepCommand ?? (_firstStepCommand = new CommandHandler(FirstStepCommandHandle));
        }

        public Visibility FirstStepVisibility
        {
            get => _firstStepVisibility;
            set
            {
                _firstStepVisibility = value;
                OnPropertyChanged();
            }
        }

        public ICommand PasswordStepCommand
        {
            get => _passwordStepCommand ?? (_passwordStepCommand = new CommandHandler(PasswordStepCommandHandle));
        }

        public Visibility PasswordStepVisibility
        {
            get => _passwordStepVisibility;
            set
            {
                _passwordStepVisibility = value;
                OnPropertyChanged();
            }
        }

        public ICommand SecondStepCommand
        {
            get => _secondStepCommand ?? (_secondStepCommand = new CommandHandler(SecondStepCommandHandle));
        }

        public Visibility SecondStepVisibility
        {
            get => _secondStepVisibility;
            set
            {
                _secondStepVisibility = value;
                OnPropertyChanged();
            }
        }

        public string SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                _selectedCountry = value;
                // Reverse lookup from name to key. If the phone dictionary holds {"XX": "Name"}
                // and the telephone dictionary holds {"XX": "+1"}, choosing "Name" sets
                // CountryCodeNumber to "+1". This needs both dictionaries loaded, which the
                // constructor ensures before it sets this property.
                if (_countryDictionaryPhone.ContainsValue(value))
                {
                    // When several keys share the name, the first match in enumeration order wins.
                    var phoneKey = _countryDictionaryPhone.FirstOrDefault(d => d.Value == value).Key;
                    if (_countryDictionaryTelephone.ContainsKey(phoneKey))
                        CountryCodeNumber = _countryDictionaryTelephone
                            .FirstOrDefault(d => d.Key == phoneKey).Value;
                }

                OnPropertyChanged();
            }
        }

        public bool SendButtonEnabled
        {
            get => _sendButtonEnabled;
            set
            {
                _sendButtonEnabled = value;
                OnPropertyChanged();
            }
        }

        public string SendCode
        {
            get => _sendCode;
            set
            {
                _sendCode = value;
                OnPropertyChanged();
            }
        }

        public string TelephoneNumber
        {
            get => _telephoneNumber;
            set
            {
                _telephoneNumber = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Constructors

        public TelegramConnectionViewModel()
        {
            FirstStepVisibility = Visibility.Visible;
            SecondStepVisibility = Visibility.Collapsed;
            PasswordStepVisibility = Visibility.Collapsed;
            ClearCacheVisibility = Visibility.Collapsed;
            ErrorMessageVisibility = Visibility.Collapsed;
            SendButtonEnabled = true;
            // Country data is loaded off the UI thread so the window shows at once. Selection and
            // number restore wait until loading finishes.
            Task.Run(() =>
            {
                var countries = CountryHelper.GetCountryAsync();
                _countryDictionaryTelephone = CountryHelper.GetCountryPhoneNumberAsync();
                _countryDictionaryPhone = OrderCountryDictionary(countries);
                // CountryList is an observable collection bound to the view, so it is filled on
                // the dispatcher thread, after it has been sorted by name.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    foreach (var countryName in _countryDictionaryPhone.Values)
                        CountryList.Add(countryName);
                    // With no saved country, the entry keyed "ES" is preselected. If that key is
                    // absent, SelectedCountry becomes null and no code is filled in.
                    if (string.IsNullOrEmpty(WellaVo.Settings.SettingsManager.Options
                            .TelephoneCountryTelegram))
                        SelectedCountry = _countryDictionaryPhone
                            .FirstOrDefault(d => d.Key == "ES").Value;
                    else
                        SelectedCountry = WellaVo.Settings.SettingsManager.Options
                            .TelephoneCountryTelegram;
                    // Restores the number saved by the last first-step attempt.
                    TelephoneNumber = WellaVo.Settings.SettingsManager.Options.TelephoneNumberTelegram;
                });
            });
        }

        #endregion

        private void ClearCacheCommandHandle()
        {
            // Runs on the thread pool, so a recursive delete of a large folder does not block the
            // UI.
            Task.Run(ClearCache);
        }

        private void ClearCache()
        {
            try
            {
                // The whole Telegram data folder is removed. A failure is logged and not rethrown.
                if (Directory.Exists(SettingsManager.TelegramFilePath))
                    Directory.Delete(SettingsManager.TelegramFilePath, true);
            }
            catch (Exception e)
            {
                Managers.Logger.Log(e);
            }

            // Set whether the delete worked or not. As a non-empty message, it makes the error
            // area visible.
            ErrorMesage = Bot.Resources.UIResources.lblCacheClearedRebootBotty;
        }

        private Dictionary<string, string> OrderCountryDictionary(Dictionary<string, string> countries)
        {
            // Sorts by country name, not by key, before building a fresh dictionary from the
            // ordered pairs.
            return countries.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value);
        }

        private void FirstStepCommandHandle()
        {
            Task.Run(ConnectTelegramFirstStep);
        }

        private async Task ConnectTelegramFirstStep()
        {
            // Plain concatenation with no separator: code "+1" and number "5550100" give
            // "+15550100".
            var phoneNumber = $"{CountryCodeNumber}{TelephoneNumber}";
            // Awaiting the dispatcher operation ensures the button is disabled before the request
            // starts, which blocks a second click during the wait.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ErrorMessageVisibility = Visibility.Collapsed;

                SendButtonEnabled = false;
            });
            // Built as an explicit task so the wait below can be bounded. The client call blocks
            // inside it through Result.
            Task firstStepTask = new(() =>
            {
                var (authorizationState, errorMessage) = TelegramClientManager.ConnectTelegramFirstStep(phoneNumber).Result;

                _authorizationState = authorizationState;

                // Posted without waiting, so the message may appear after the branch below has
                // already run.
                Application.Current.Dispatcher.BeginInvoke(() => { ErrorMesage = errorMessage; });
            });
            firstStepTask.Start();

            // Waits at most 7.5 seconds for the first step. If it times out, _authorizationState
            // keeps whatever value it had before, and the branch below is decided on that value
            // while firstStepTask keeps running in the background.
            await Task.WhenAny(firstStepTask, Task.Delay(7500));

            // Any stored state except Error moves on to the code step. Null, or Error, leaves the
            // phone step on screen.
            if (_authorizationState.HasValue &&
                _authorizationState.GetValueOrDefault() != AuthorizationStateBotty.Error)
            {
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    FirstStepVisibility = Visibility.Collapsed;
                    PasswordStepVisibility = Visibility.Collapsed;
                    ClearCacheVisibility = Visibility.Collapsed;
                    SecondStepVisibility = Visibility.Visible;
                });
            }
            else
            {
                // The send button is re-enabled only on failure. On success it stays disabled,
                // because the phone step is hidden.
                await Application.Current.Dispatcher.BeginInvoke(() => { SendButtonEnabled = true; });
            }

            // Saved after every attempt, whatever the outcome, so the constructor restores these
            // values the next time the window opens.
            WellaVo.Settings.SettingsManager.Options.TelephoneNumberTelegram = TelephoneNumber;
            WellaVo.Settings.SettingsManager.Options.TelephoneCountryTelegram = SelectedCountry;
            WellaVo.Settings.SettingsManager.Options.TelephoneCountryNumberTelegram = CountryCodeNumber;
            WellaVo.Settings.SettingsManager.SaveSettings();
        }

        private void PasswordStepCommandHandle()
        {
            Task.Run(ConnectTelegramSendPassword);
        }

        private async Task ConnectTelegramSendPassword()
        {
            // SendCode holds the password here, because the second step clears the same field
            // before this step is shown.
            var (authorizationState, errorMessage) = await TelegramClientManager.ConnectTelegramSendPassword(SendCode);

            _authorizationState = authorizationState;

            await Application.Current.Dispatcher.BeginInvoke(() => { ErrorMesage = errorMessage; });

            // Raised on the worker thread, not through the dispatcher, so handlers that touch the
            // window must marshal the call themselves.
            if (_authorizationState == AuthorizationStateBotty.Connected)
                OnCloseWindows?.Invoke();
        }

        private void SecondStepCommandHandle()
        {
            Task.Run(ConnectTelegramSecondStep);
        }

        private async Task ConnectTelegramSecondStep()
        {
            // Sends the typed login code. The result replaces any state left from the first step.
            var (authorizationState, errorMessage) = await TelegramClientManager.ConnectTelegramSecondStep(SendCode);

            _authorizationState = authorizationState;

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ErrorMesage = errorMessage;
                // GetValueOrDefault means a null state never matches Password, so the panels only
                // switch on a real Password result.
                if (_authorizationState.GetValueOrDefault() == AuthorizationStateBotty.Password)
                {
                    SecondStepVisibility = Visibility.Collapsed;
                    ClearCacheVisibility = Visibility.Collapsed;
                    PasswordStepVisibility = Visibility.Visible;
                    // Clears the shared input so the password step starts with an empty field
                    // instead of the login code.
                    SendCode = string.Empty;
                }
            });

            // Any state other than Password or Connected leaves the second step on screen,
            // showing the message returned by the client.
            if (_authorizationState == AuthorizationStateBotty.Connected)
                OnCloseWindows?.Invoke();
        }
    }
}
