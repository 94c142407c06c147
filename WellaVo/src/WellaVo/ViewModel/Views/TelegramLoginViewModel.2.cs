#nullable disable
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Windows;
using Bot.Resources;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel.Views
{
    public class TelegramLoginViewModel : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <inheritdoc />
        public TelegramLoginViewModel()
        {
            TelegramConnectingVisibility = Visibility.Collapsed;
            MessageVisibility = Visibility.Collapsed;
            // A static event holds this instance alive until Dispose or a successful connection
            // removes the subscription.
            TelegramClientManager.OnConnectionChanged += OnTelegramConnectionChanged;
        }

        /// <summary>
        /// Событие для привязки View и ViewModel
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Строка состояния подключения к Telegram клиенту
        /// </summary>
        public string ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                _connectionStatus = value;
                // The colour is chosen by comparing against the resource labels. Connected is
                // green, disconnected is red, and any other text, including loading, progress and
                // error messages, is yellow.
                var isConnected = value == UIResources.lblConnected;
                ConnectionStatusColor = isConnected
                    ? Brushes.LightGreen
                    : value == UIResources.lblDisconnected
                        ? Brushes.Red
                        : Brushes.Yellow;
                // The colour setter raises its own change notification first, then this raises one
                // for the status.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Цвет статуса подключения
        /// </summary>
        public Brush ConnectionStatusColor
        {
            get => _connectionStatusColor;
            set
            {
                _connectionStatusColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Команда подключения к телеге
        /// </summary>
        public ICommand ConnectTelegramCommand => _connectTelegramCommand ?? (_connectTelegramCommand = new CommandHandler(OnStartConnection));

        /// <summary>
        /// Видимость сообщения
        /// </summary>
        public Visibility MessageVisibility
        {
            get => _messageVisibility;
            set
            {
                _messageVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Видимость анимации
        /// </summary>
        public Visibility TelegramConnectingVisibility
        {
            get => _telegramConnectingVisibility;
            set
            {
                _telegramConnectingVisibility = value;
                OnPropertyChanged();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _disposed = true;
            TelegramClientManager.OnConnectionChanged -= OnTelegramConnectionChanged;
        }

        /// <summary>Обработка события</summary>
        /// <param name="propertyName">Имя свойства</param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The delegate is copied first so that an unsubscribe between the check and the call
            // cannot cause a null invocation.
            var handlers = PropertyChanged;
            if (handlers == null)
                return;
            handlers(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Подключение к телеграмму
        /// </summary>
        private async void OnStartConnection()
        {
            await PreConnectionTelegram();
        }

        /// <summary>
        /// Подключение к телеграмму
        /// </summary>
        private async System.Threading.Tasks.Task ConnectTelegramClientAsync()
        {
            await TelegramClientManager.PreConnectionTelegram();
        }

        /// <summary>
        /// Подготовка подключения к телеграмму
        /// </summary>
        private async System.Threading.Tasks.Task PreConnectionTelegram()
        {
            var window = new TelegramConnectionWindows();
            // ShowDialog blocks until the login window closes, so progress is shown only after the
            // dialog is dismissed. It is shown whatever the dialog's result.
            window.ShowDialog();
            TelegramConnectingVisibility = Visibility.Visible;
            MessageVisibility = Visibility.Visible;
            ConnectionStatus = UIResources.lblLoading;
            // The connection runs on a thread-pool thread, and the outcome comes back through the
            // connection-changed event rather than through this await.
            await System.Threading.Tasks.Task.Run(ConnectTelegramClientAsync);
        }

        /// <summary>
        /// Событие изменения подключения к Telegram
        /// </summary>
        /// <param name="isConnect">Состояние подключения</param>
        private async void OnTelegramConnectionChanged(bool isConnect)
        {
            if (isConnect)
            {
                // After a successful connection the handler unsubscribes itself, so the bot is
                // created at most once at a time. It subscribes again if bot creation fails.
                TelegramClientManager.OnConnectionChanged -= OnTelegramConnectionChanged;
                ConnectionStatus = UIResources.lblGeneratingTelegramBot;
            }

            // Only one branch runs per event. A disconnect before any successful connection sets
            // the status to red. After a successful connection nothing further arrives here until
            // bot creation fails.
            await System.Threading.Tasks.Task.Run(async () =>
            {
                if (isConnect)
                {
                    var result = await BotFatherManager.TryCreateBot();

                    // Bot creation ran off the UI thread, so the bound properties and the bot
                    // client are updated on the main thread.
                    await ThreadManager.InvokeOnMainThreadAsync(() =>
                    {
                        if (result.Success)
                        {
                            TelegramBotManager.ConnectTelegramBotClient();
                            ConnectionStatus = UIResources.lblConnected;
                        }
                        else
                        {
                            // A failed bot creation shows its error text as the status. Because
                            // that text matches neither the connected nor the disconnected label,
                            // it is coloured yellow.
                            ConnectionStatus = result.ErrorMessage;
                            if (!_disposed)
                                TelegramClientManager.OnConnectionChanged += OnTelegramConnectionChanged;
                        }
                        // The progress animation is hidden only on this path. On a plain
                        // disconnect it stays in whatever state it was in.
                        TelegramConnectingVisibility = Visibility.Collapsed;
                    });
                }
                else
                {
                    await ThreadManager.InvokeOnMainThreadAsync(() =>
                    {
                        ConnectionStatus = UIResources.lblDisconnected;
                    });
                }
            });
        }

        /// <summary>
        /// Строка состояния подключения к Telegram клиенту
        /// </summary>
        private string _connectionStatus;

        /// <summary>
        /// Цвет статуса подключения
        /// </summary>
        private Brush _connectionStatusColor;

        /// <summary>
        /// Команда подключения к телеге
        /// </summary>
        private ICommand _connectTelegramCommand;

        /// <summary>
        /// Видимость сообщения
        /// </summary>
        private Visibility _messageVisibility;

        /// <summary>
        /// Видимость анимации
        /// </summary>
        private Visibility _telegramConnectingVisibility;

        /// <summary>
        /// Set by Dispose, so a bot creation that fails afterwards does not subscribe again
        /// </summary>
        private bool _disposed;
    }
}
