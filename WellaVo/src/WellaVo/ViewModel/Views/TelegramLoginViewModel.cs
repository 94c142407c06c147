/*
 * View model for the Telegram login screen. Its command opens a modal login window and, once that
 * closes with the client connected, shows a loading state. The view model also listens to the
 * Telegram client's connection-changed event. On connect, it asks BotFatherManager to create a bot
 * on a background task, then connects the bot client and posts the resulting status back on the
 * main thread. Setting ConnectionStatus also picks the matching status brush, so both bound
 * properties change together. Dispose stops listening to the event.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Windows;
using WellaVo.WPF;
using Bot.Resources;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel.Views

{
    public class TelegramLoginViewModel : INotifyPropertyChanged, IDisposable
    {
        private string _connectionStatus;
        private Brush _connectionStatusColor;

        private Visibility _messageVisibility;
        private Visibility _telegramConnectingVisibility;
        private bool _botSetupFinished;
        private bool _disposed;



        private ICommand _connectTelegramCommand;
        public ICommand ConnectTelegramCommand
        {
            get
            {
                // Created on first access and cached, so the view binds to one command instance.
                if (_connectTelegramCommand == null)
                {
                    _connectTelegramCommand = new CommandHandler(() =>
                    {
                        TelegramConnectionWindows tw = new TelegramConnectionWindows();
                        tw.ShowDialog();
                        // ShowDialog blocks until the login window closes, so the progress state
                        // is shown only if the client reports connected at that point and bot
                        // creation has not already finished.
                        if (TelegramClientManager.IsConnected)
                        {
                            MessageVisibility = Visibility.Visible;
                            if (!_botSetupFinished)
                            {
                                TelegramConnectingVisibility = Visibility.Visible;
                                ConnectionStatus = UIResources.lblLoading;
                            }
                        }
                    });
                }

                return _connectTelegramCommand;
            }
        }

        /// <summary>
        /// The initial Hidden values are assigned through the properties, so the view is notified
        /// of them.
        /// </summary>
        public TelegramLoginViewModel()
        {
            TelegramConnectingVisibility = Visibility.Hidden;
            MessageVisibility = Visibility.Hidden;
            // The event is reached through the type, so it keeps a reference to this instance
            // until Dispose or a successful connect removes the handler.
            TelegramClientManager.OnConnectionChanged += OnConnectionChanged;
        }

        private async void OnConnectionChanged(bool isConnected)
        {
            if (isConnected == true)
            {
                // Unsubscribing on a successful connect means the bot is created only once at a
                // time. It subscribes again if bot creation fails.
                TelegramClientManager.OnConnectionChanged -= OnConnectionChanged;
                ConnectionStatus = UIResources.lblGeneratingTelegramBot;
            }

            // Bot creation runs on a pool thread. Every property change inside it is sent through
            // ThreadManager.InvokeOnMainThreadAsync so bound values change on the UI thread.
            await Task.Run(async () =>
            {
                if (isConnected == true)
                {
                    var result = await BotFatherManager.TryCreateBot();
                    await ThreadManager.InvokeOnMainThreadAsync(() =>
                    {
                        if (result.Success == false)
                        {
                            ConnectionStatus = result.ErrorMessage;
                            // The handler is not re-added after Dispose. Otherwise a failure
                            // arriving late would subscribe a disposed view model again.
                            if (!_disposed)
                                TelegramClientManager.OnConnectionChanged += OnConnectionChanged;
                        }
                        else
                        {
                            WellaVo.Managers.TelegramBotManager.ConnectTelegramBotClient();
                            ConnectionStatus = UIResources.lblConnected;
                        }
                        // This is set after both success and failure. After either outcome,
                        // closing the login window again no longer shows the loading indicator.
                        _botSetupFinished = true;
                        TelegramConnectingVisibility = Visibility.Hidden;
                    });
                }
                else
                {
                    // While disconnected, the handler stays subscribed, so a later connect still
                    // starts bot creation.
                    await ThreadManager.InvokeOnMainThreadAsync(() => ConnectionStatus = UIResources.lblDisconnected);
                }
            });
        }

        public event PropertyChangedEventHandler? PropertyChanged;



        public string ConnectionStatus
        {
            get => _connectionStatus;
            set
            {

                _connectionStatus = value;
                // Brushes are chosen by comparing the string value. For example, lblConnected
                // gives LightGreen and lblDisconnected gives Red. Any other text, including
                // lblLoading, lblGeneratingTelegramBot or an error message from TryCreateBot,
                // gives Yellow.
                if (value == UIResources.lblConnected)
                    ConnectionStatusColor = Brushes.LightGreen;
                else if (value == UIResources.lblDisconnected)
                    ConnectionStatusColor = Brushes.Red;
                else
                    ConnectionStatusColor = Brushes.Yellow;
                // The color is set before this notification, so the view sees the new brush before
                // the new status text.
                OnPropertyChanged(nameof(ConnectionStatus));

            }
        }

        public Brush ConnectionStatusColor
        {
            get => _connectionStatusColor;
            set
            {
                _connectionStatusColor = value;
                OnPropertyChanged(nameof(ConnectionStatusColor));
            }
        }

        public Visibility TelegramConnectingVisibility
        {
            get => _telegramConnectingVisibility;
            set
            {
                _telegramConnectingVisibility = value;
                OnPropertyChanged(nameof(TelegramConnectingVisibility));
            }


        }

        public Visibility MessageVisibility
        {
            get => _messageVisibility;
            set
            {
                _messageVisibility = value;
                OnPropertyChanged(nameof(MessageVisibility));
            }
        }

        /// <summary>
        /// Besides removing the handler, Dispose sets the flag that the bot-creation failure path
        /// checks before subscribing again.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            TelegramClientManager.OnConnectionChanged -= OnConnectionChanged;
        }

        // Método para notificar mudanças de propriedade
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // The setters pass nameof explicitly. The CallerMemberName default only applies when a
            // caller omits the name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
