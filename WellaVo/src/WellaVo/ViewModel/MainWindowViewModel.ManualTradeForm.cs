/*
 * Part of the main window's view model that drives the manual trade form. The take-profit and
 * pending-order properties rebuild a preview message whenever they change. SendTrade checks the
 * MetaTrader connection, stores the form's choices in the settings and sends the message on a
 * background task. LoadSymbolsToComboBox fills the broker symbols by passing each step to the main
 * thread. The close commands and the bot connection status colour sit alongside these form
 * properties.
 */
using MetatraderApi;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TelegramWrapper.Model;
using Bot.Resources;
using WellaVo.Command;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each setter in this group stores the value, raises change notification and then rebuilds
        /// MessageTosend, so the preview follows every edit.
        /// </summary>
        public string TP2
        {
            get => _tp2;
            set
            {
                _tp2 = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public string TP3
        {
            get => _tp3;
            set
            {
                _tp3 = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public bool UsePendingOrder
        {
            get => _usePendingOrder;
            set
            {
                _usePendingOrder = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public bool UseTP2
        {
            get => _useTP2;
            set
            {
                _useTP2 = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public bool UseTP3
        {
            get => _useTP3;
            set
            {
                _useTP3 = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        /// <summary>
        /// False when ActionTypeSelected does not parse as an ActionType, so unparseable text is
        /// treated like a market action.
        /// </summary>
        private bool IsAtPriceActionType => Enum.TryParse(ActionTypeSelected, out ActionType actionType) && WellaVo.Managers.MetaTraderManager.IsOderAction(actionType);

        /// <summary>
        /// Builds the take-profit part from TP1 and appends TP2 and TP3 only when ticked. For
        /// example, TP1 "1.10", UseTP2 true with TP2 "1.12" and UseTP3 false gives the TP label,
        /// "1.10", a separator, the TP2 label and "1.12".
        /// </summary>
        private void UpdateOrderDynamic()
        {
            var takeProfitText = $"{UIResources.lblTPTitle} {TP1}";
            if (UseTP2)
                takeProfitText += $" | {UIResources.lblTP2Title} {TP2}";
            if (UseTP3)
                takeProfitText += $" | {UIResources.lblTP3Title} {TP3}";

            // Order-type actions show the typed AtPrice; other actions show the current
            // SymbolValue.
            var tradeAtValue = IsAtPriceActionType ? AtPrice : SymbolValue;
            MessageTosend = string.Format(UIResources.lblMessageToSendTrade, ActionTypeSelected, SymbolSelected, tradeAtValue, StopLoss, takeProfitText);
        }

        private void SendTrade()
        {
            // Clears the previous outcome so an old message is not shown during a new attempt.
            SendResult = string.Empty;

            // Returns before SendingTradeBusy is set, so a missing connection leaves the form
            // usable.
            if (!MetatraderApi.MetaTraderManager.IsConnected)
            {
                SendResult = Bot.Resources.UIResources.lblPleaseConnectYourMt4ToBottyBeforeContinue;
                return;
            }

            SendingTradeBusy = true;

            // The TP flags and chosen chats are stored so the form can show them again later.
            SettingsManager.Options.ManualTradeModel.UseTP2 = UseTP2;
            SettingsManager.Options.ManualTradeModel.UseTP3 = UseTP3;

            var chatsToSend = new List<TelegramChat>();
            // Only ticked chats are kept; with none ticked the stored array is empty.
            foreach (var chat in TelegramChatViewModelsList)
                if (chat.IsChecked)
                    chatsToSend.Add(chat.telegramChat);

            SettingsManager.Options.ManualTradeModel.SendToChats = chatsToSend.ToArray();

            // Saving runs in the background and is not awaited, so sending does not wait for it.
            Task.Run(SettingsManager.SaveSettings);

            Task.Run(() =>
            {
                try
                {
                    // The trade text goes to the bot chat and the ticked chats, as the form's boxes say; in
                    // the bot chat it runs through the signal flow (parse, lots, order, notice).
                    SendMessage(string.Empty);
                }
                catch (Exception exc)
                {
                    // On failure the exception text is shown and the busy flag is cleared here.
                    Logger.Log(exc);

                    SendResult = exc.Message;
                    SendingTradeBusy = false;
                }
            });
        }

        private void LoadSymbolsToComboBox()
        {
            // must work on main thread
            ThreadManager.InvokeOnMainThreadAsync(RefreshMetatraderTrades).Wait();

            var metatraderData = Managers.MetaTraderManager.UpdateAliasSymbols(false);
            var symbols = 0;

            for (; symbols < metatraderData.Length; symbols++)
            {
                // Copied into a loop-local variable so each queued lambda adds its own symbol.
                var symbol = metatraderData[symbols];
                ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    AddBrokerAlias(symbol);
                }).Wait();
            }

            // must work on main thread
            ThreadManager.InvokeOnMainThreadAsync(StartupChangedEventHandler).Wait();
        }

        public Visibility IsNotDalnoVel
        {
            get => _isNotDalnoVel;
            set
            {
                _isNotDalnoVel = value;
                OnPropertyChanged(nameof(IsNotDalnoVel));
            }
        }

        /// <summary>
        /// Each command is created on first access and cached in its field through ??=.
        /// </summary>
        public ICommand ClearHistoricalCommand => clearHistoricalCommand ??= new CommandHandler(HistoricListRemover);

        /// <summary>
        /// All three close commands share the same pattern, differing only in the TypeClose value
        /// passed to CloseOrders.
        /// </summary>
        public ICommand CloseAllCommand => _closeAllTradesCommand ??= new CommandHandler(() => OneClickingTask(() => CloseOrders(TypeClose.All)));

        public ICommand CloseAllPositiveCommand => _closeAllPositiveCommand ??= new CommandHandler(() => OneClickingTask(() => CloseOrders(TypeClose.AllProfit)));

        public ICommand CloseAllNegativeCommand => _closeAllNegativeCommand ??= new CommandHandler(() => OneClickingTask(() => CloseOrders(TypeClose.AllLoss)));

        public string ConnectionBotStatus
        {
            get => _connectionBotStatus;
            set
            {
                _connectionBotStatus = value;
                // Exact comparison with the localized labels; any other text, including null,
                // gives red.
                ConnectionBotStatusColor = value == Bot.Resources.UIResources.lblConnected
                    ? Brushes.LightGreen
                    : value == Bot.Resources.UIResources.lblConnecting
                        ? Brushes.Orange
                        : Brushes.Red;
                OnPropertyChanged();
            }
        }
    }
}
