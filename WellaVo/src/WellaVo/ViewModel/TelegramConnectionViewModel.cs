/*
 * View model for a Telegram sign-in window that offers two routes: a QR-code login started as soon
 * as the object is built, and a phone-number flow of number, then code, then optional password.
 * Background tasks call TelegramClientManager and then marshal results back to the UI thread,
 * where the Visibility properties switch panels and PropertyChanged updates the bindings. The
 * field _authorizationStateBotty carries the login state from one DoLogin call to the next. During
 * QR login, a password request from the client is routed through GetPassword and DrawPageEvent, so
 * the password panel feeds the waiting login. Choosing ConnectByCode cancels the QR login through
 * the shared CancellationTokenSource.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Settings;
using QRCoder;
using System.Windows.Media.Imaging;
using TelegramWrapper.Model;
using static QRCoder.QRCodeGenerator;
using System.Drawing;

namespace WellaVo.ViewModel;

public class TelegramConnectionViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// State returned by the last DoLogin call; null until a phone step has run, and passed back as
    /// the current step on the next call.
    /// </summary>
    private AuthorizationStateBotty? _authorizationStateBotty;
        private CommandHandler? _clearCache;
        private Visibility _clearCacheVisibility;
        private string _countryCodeNumber;
        /// <summary>
        /// Maps a country key (such as "TR") to the display name shown in CountryList;
        /// SelectedCountry searches it by value to find the key.
        /// </summary>
        private Dictionary<string, string> _countryList;
        /// <summary>
        /// Maps the same country keys to dialing codes; read by SelectedCountry to fill
        /// CountryCodeNumber.
        /// </summary>
        private Dictionary<string, string> countryPhoneNumberDictionary;
        private string _errorMesage;
        private Visibility _errorMessageVisibility;
        private CommandHandler _firstStepCommand;
        private Visibility _firstStepVisibility;
        private Visibility _qrCodeVisibility;
        private BitmapImage _qRQodeVisibilityImage;
        private CommandHandler _passwordStepCommand;
        private Visibility _passwordStepVisibility;
        private CommandHandler _secondStepCommand;
        private Visibility _secondStepVisibility;
        private Visibility _oldWayVisibility;
        private string _selectedCountry;
        private bool _sendButtonEnabled;
        private string _sendCode;
        private string _telephoneNumber;
        /// <summary>
        /// Canceled only by ShowOldWay; its token is the one handed to the QR login, so canceling
        /// it aborts that login.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        private ObservableCollection<string> _countryCollection;
        /// <summary>
        /// Hand-off between GetPassword, which blocks on its Task, and PasswordStepAsync, which
        /// completes it with the entered text.
        /// </summary>
        private TaskCompletionSource<string> DrawPageEvent;
        /// <summary>
        /// Set once GetPassword has been asked for a password during QR login; from then on
        /// PasswordStepAsync completes DrawPageEvent instead of calling DoLogin.
        /// </summary>
        private bool _countryVisible;
        private ICommand _connectByCode;
        public event Action? OnCloseWindows;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Passed to LoginWithQRCode as the callback for new QR payloads; HandleQRCode is attached
        /// in the constructor.
        /// </summary>
        public event Action<string>? QRCodeChanged;

        public ICommand ConnectByCodeCommand => _connectByCode ??= new CommandHandler(ConnectByCode);
        public ICommand ClearCacheCommand => _clearCache ??= new CommandHandler(ClearCache);
        public Visibility ClearCacheVisibility
        {
            get => _clearCacheVisibility;
            set
            {
                _clearCacheVisibility = value;
                OnPropertyChanged();
            }
        }
        public Visibility QRCodeVisibility
        {
            get => _qrCodeVisibility;
            set
            {
                _qrCodeVisibility = value;
                OnPropertyChanged();
            }
        }
        public BitmapImage QRCode
        {
            get => _qRQodeVisibilityImage;
            set
            {
                _qRQodeVisibilityImage = value;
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

        /// <summary>
        /// The setter raises no notification; the view is updated by the collection's own change
        /// events as DrawList adds names.
        /// </summary>
        public ObservableCollection<string> CountryList
        {
            get => _countryCollection;
            set => _countryCollection = value;
        }

        /// <summary>
        /// A non-empty message shows the error text, and shows the clear-cache button only while
        /// the first step is visible; null or empty hides both.
        /// </summary>
        public string ErrorMesage
        {
            get => _errorMesage;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ErrorMessageVisibility = Visibility.Visible;
                    if (FirstStepVisibility == Visibility.Visible)
                        ClearCacheVisibility = Visibility.Visible;
                }
                else
                {
                    ErrorMessageVisibility = Visibility.Collapsed;
                    ClearCacheVisibility = Visibility.Collapsed;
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

        public ICommand FirstStepCommand => _firstStepCommand ??= new CommandHandler(FirstStep);

        public Visibility FirstStepVisibility
        {
            get => _firstStepVisibility;
            set
            {
                _firstStepVisibility = value;
                OnPropertyChanged();
            }
        }

        public ICommand PasswordStepCommand => _passwordStepCommand ??= new CommandHandler(
            PasswordStep);

        public Visibility PasswordStepVisibility
        {
            get => _passwordStepVisibility;
            set
            {
                _passwordStepVisibility = value;
                OnPropertyChanged();
            }
        }

        public ICommand SecondStepCommand => _secondStepCommand ??= new CommandHandler(
            SecondStep);

        public Visibility SecondStepVisibility
        {
            get => _secondStepVisibility;
            set
            {
                _secondStepVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility OldWayVisibility
        {
            get => _oldWayVisibility;
            set
            {
                _oldWayVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Looks up the key whose display name equals the new value, then that key's dialing code;
        /// e.g. a name stored under "TR" sets CountryCodeNumber to the code stored under "TR".
        /// Unknown names or keys leave CountryCodeNumber unchanged.
        /// </summary>
        public string SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                _selectedCountry = value;
                if (_countryList.ContainsValue(value))
                {
                    var country = _countryList.FirstOrDefault(z => z.Value == value);

                    var Key = country.Key;

                    if (countryPhoneNumberDictionary.ContainsKey(Key))
                    {
                        var pair = countryPhoneNumberDictionary.FirstOrDefault(z => z.Key == Key);
                        CountryCodeNumber = pair.Value;
                    }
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

        /// <summary>
        /// Starts on the first step with the QR code shown, then launches country loading and QR
        /// login on the thread pool.
        /// </summary>
        public TelegramConnectionViewModel()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _countryCollection = new ObservableCollection<string>();
            DrawPageEvent = new TaskCompletionSource<string>();

            FirstStepVisibility = Visibility.Visible;
            SecondStepVisibility = Visibility.Collapsed;
            PasswordStepVisibility = Visibility.Collapsed;
            ClearCacheVisibility = Visibility.Collapsed;
            ErrorMessageVisibility = Visibility.Collapsed;
            OldWayVisibility = Visibility.Collapsed;
            QRCodeVisibility = Visibility.Visible;
            SendButtonEnabled = true;
            Task.Run(LoadCountries);
            Task.Run<TL.User?>(DoQRCodeLogin);
            QRCodeChanged += HandleQRCode;
        }

        /// <summary>
        /// Runs on whichever thread the QR login raises the event on, so the bitmap conversion and
        /// the assignment are moved to the main thread.
        /// </summary>
        private void HandleQRCode(string qrCode)
        {
            ThreadManager.InvokeOnMainThread(() => QRCode = ImageManager.Convert(GetQrCode(qrCode)));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Encodes the payload with error-correction level Q and draws each module as 6 pixels.
        /// </summary>
        private static System.Drawing.Bitmap GetQrCode(string plainText)
        {
            var qrGenerator = new QRCodeGenerator();
            var qrCodeData = qrGenerator.CreateQrCode(plainText, ECCLevel.Q);
            var qrCode = new QRCoder.QRCode(qrCodeData);
            return qrCode.GetGraphic(6);
        }

        private void ClearCache()
        {
            Task.Run(ClearDB);
        }

        /// <summary>
        /// Disconnects, deletes the stored Telegram folder and reinitialises the client; any
        /// exception is logged, and the form is reset to the first step either way.
        /// </summary>
        private async Task ClearDB()
        {
            try
            {
                await TelegramClientManager.DisconnectTelegramAccount();
                if (Directory.Exists(SettingsManager.TelegramFolderPath))
                    Directory.Delete(SettingsManager.TelegramFolderPath, true);
                TelegramClientManager.FirstInit();
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            // Stores the enum's default value, not null, which GetValueOrDefault also yields on
            // the next DoLogin call.
            _authorizationStateBotty = default(AuthorizationStateBotty);
            FirstStepVisibility = Visibility.Visible;
            SecondStepVisibility = Visibility.Collapsed;
            PasswordStepVisibility = Visibility.Collapsed;
            ClearCacheVisibility = Visibility.Collapsed;
            ErrorMessageVisibility = Visibility.Collapsed;
            SendButtonEnabled = true;
        }

        private void FirstStep()
        {
            Task.Run(FirstStepAsync);
        }

        /// <summary>
        /// Disables the send button for the duration of the request, then either moves on to the
        /// code panel or re-enables the button so the user can try again.
        /// </summary>
        private async Task FirstStepAsync()
        {
            // Concatenated with no separator, e.g. code "+1" and number "5550100" give
            // "+15550100".
            var number = CountryCodeNumber + TelephoneNumber;
            await Application.Current.Dispatcher.BeginInvoke((() => SendButtonEnabled = false));
            (var step, var error) = TelegramClientManager.DoLogin(number, _authorizationStateBotty.GetValueOrDefault()).Result;
            _authorizationStateBotty = step;
            await Application.Current.Dispatcher.BeginInvoke((() => ErrorMesage = error));
            // Only a non-null state other than WaitOtherDeviceConfirmation advances to the code
            // entry panel.
            if (_authorizationStateBotty.HasValue &&
                _authorizationStateBotty != AuthorizationStateBotty.WaitOtherDeviceConfirmation)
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
                await Application.Current.Dispatcher.BeginInvoke((() => SendButtonEnabled = true));
            }

            // Number and country are saved after every attempt, whatever the result, so DrawList
            // can restore them next time.
            SettingsManager.Options.TelephoneNumberTelegram = TelephoneNumber;
            SettingsManager.Options.TelephoneCountryTelegram = SelectedCountry;
            SettingsManager.Options.TelephoneCountryNumberTelegram = CountryCodeNumber;

            SettingsManager.SaveSettings();
        }

        /// <summary>
        /// OnCodeNeeded handler used during QR login: it shows the password panel and then waits
        /// for the user's entry.
        /// </summary>
        private string GetPassword()
        {
            // Marks that a password is pending, so the next PasswordStep submission goes to
            // DrawPageEvent rather than a new DoLogin.
            _countryVisible = true;
            ThreadManager.InvokeOnMainThread(() =>
            {
                OldWayVisibility = Visibility.Visible;
                FirstStepVisibility = Visibility.Collapsed;
                SecondStepVisibility = Visibility.Collapsed;
                QRCodeVisibility = Visibility.Collapsed;
                PasswordStepVisibility = Visibility.Visible;
            });
            // Blocks the calling thread until PasswordStepAsync completes DrawPageEvent with the
            // text in SendCode. A new TaskCompletionSource is then prepared, so a later call waits
            // for the next entered value.
            var password = DrawPageEvent.Task.Result;
            DrawPageEvent = new TaskCompletionSource<string>();
            return password;
        }

        /// <summary>
        /// Keeps GetPassword subscribed to OnCodeNeeded for exactly the length of the QR login.
        /// </summary>
        private async Task<TL.User?> DoQRCodeLogin(CancellationToken cancellationToken)
        {
            TelegramClientManager.OnCodeNeeded += GetPassword;
            try
            {
                TL.User user = await TelegramClientManager.TelegramClientApi.LoginWithQRCode(QRCodeChanged, null, true, cancellationToken);
                // On success, the connection is reported and the window is asked to close; the
                // task itself returns null in every case.
                if (user is not null)
                {
                    TelegramClientManager.InvokeOnConnectionChanged(true);
                    OnCloseWindows?.Invoke();
                }
            }
            finally
            {
                // Unsubscribes whether the login succeeds, fails or is canceled by ShowOldWay.
                TelegramClientManager.OnCodeNeeded -= GetPassword;
            }

            return null;
        }

        /// <summary>
        /// Connect with password
        /// </summary>
        private void PasswordStep()
        {
            Task.Run(PasswordStepAsync);
        }

        /// <summary>
        /// Serves two flows: the password asked for during QR login, or the password step of the
        /// phone-number flow.
        /// </summary>
        private async Task PasswordStepAsync()
        {
            // Completes the pending GetPassword wait; TrySetResult ignores a second submission to
            // the same TaskCompletionSource.
            if (_countryVisible)
            {
                DrawPageEvent?.TrySetResult(SendCode);
                return;
            }

            (var step, var error) = await TelegramClientManager.DoLogin(SendCode, _authorizationStateBotty.GetValueOrDefault());
            _authorizationStateBotty = step;
            await Application.Current.Dispatcher.BeginInvoke((() => ErrorMesage = error));
            if (_authorizationStateBotty == AuthorizationStateBotty.Ready)
            {
                OnCloseWindows?.Invoke();
            }
        }

        /// <summary>
        /// Fires up the second step with user and auth code
        /// </summary>
        private void SecondStep()
        {
            Task.Run(SecondStepAsync);
        }

        /// <summary>
        /// Sends the entered code using the state left by FirstStepAsync.
        /// </summary>
        private async Task SecondStepAsync()
        {
            (var step, var error) = await TelegramClientManager.DoLogin(SendCode, _authorizationStateBotty.GetValueOrDefault());
            _authorizationStateBotty = step;
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ErrorMesage = error;
                // When a two-step password is required, switches to the password panel and empties
                // SendCode so the code is not sent as the password.
                if (_authorizationStateBotty.GetValueOrDefault() == AuthorizationStateBotty.WaitPassword)
                {
                    SecondStepVisibility = Visibility.Collapsed;
                    ClearCacheVisibility = Visibility.Collapsed;
                    PasswordStepVisibility = Visibility.Visible;
                    SendCode = string.Empty;
                }
            });
            // Ready means sign-in finished, so the window is asked to close.
            if (_authorizationStateBotty == AuthorizationStateBotty.Ready)
            {
                OnCloseWindows?.Invoke();
            }
        }

        private void ConnectByCode()
        {
            Task.Run(ShowOldWay);
        }

        /// <summary>
        /// Switches from the QR panel to the phone-number panel and stops the QR login, which in
        /// turn unsubscribes GetPassword.
        /// </summary>
        private void ShowOldWay()
        {
            QRCodeVisibility = Visibility.Collapsed;
            OldWayVisibility = Visibility.Visible;
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Parameterless overload so Task.Run can start the QR login with the shared token.
        /// </summary>
        private Task<TL.User?> DoQRCodeLogin()
        {
            return DoQRCodeLogin(_cancellationTokenSource.Token);
        }

        /// <summary>
        /// Builds both country dictionaries off the UI thread, then fills the bound list on the
        /// dispatcher.
        /// </summary>
        private void LoadCountries()
        {
            var countries = CountryHelper.GetCountryAsync();
            countryPhoneNumberDictionary = CountryHelper.GetCountryPhoneNumberAsync();
            _countryList = OrderCountry(countries);
            Application.Current.Dispatcher.BeginInvoke((Action)DrawList);
        }

        /// <summary>
        /// Orders entries by display name; DrawList then adds names in the order they are
        /// enumerated from the result.
        /// </summary>
        internal static Dictionary<string, string> OrderCountry(Dictionary<string, string> countries)
        {
            return countries.OrderBy(z => z.Value).ToDictionary(z => z.Key, z => z.Value);
        }

        /// <summary>
        /// Runs on the UI thread because it modifies the ObservableCollection bound to the view.
        /// </summary>
        private void DrawList()
        {
            foreach (var faq in _countryList.Values)
            {
                CountryList.Add(faq);
            }

            // A saved country wins; otherwise the entry keyed "TR" is selected, and if that key is
            // absent the selection becomes null and no dialing code is set.
            if (!string.IsNullOrEmpty(SettingsManager.Options.TelephoneCountryTelegram))
                SelectedCountry = SettingsManager.Options.TelephoneCountryTelegram;
            else
            {
                var item1 =
                    _countryList.FirstOrDefault(z => z.Key == "TR");
                SelectedCountry = item1.Value;
            }

            // Restores the saved number, or null if none has been saved.
            TelephoneNumber = SettingsManager.Options.TelephoneNumberTelegram;
        }
}
