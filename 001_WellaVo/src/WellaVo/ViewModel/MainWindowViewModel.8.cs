using Bot.Data;
using MetatraderApi;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.WPF;
using MahApps.Metro.Controls.Dialogs;
using MtApi;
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
using Botty.Properties;
using WellaVo.Command;
using WellaVo.Managers.TrendFilterManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        public string TP2
        {
            get => oe;
            set
            {
                oe = value;
                OnPropertyChanged();

                // Each of these setters rebuilds MessageTosend, so the preview follows every edit.
                UpdateOrderDynamic();
            }
        }

        public string TP3
        {
            get => of;
            set
            {
                of = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public bool UsePendingOrder
        {
            get => og;
            set
            {
                og = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public bool UseTP2
        {
            get => oh;
            set
            {
                oh = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        public bool UseTP3
        {
            get => oi;
            set
            {
                oi = value;
                OnPropertyChanged();

                UpdateOrderDynamic();
            }
        }

        private bool IsAtPriceActionType => ActionTypeSelected == ActionType.BuyAtPrice.ToString() || ActionTypeSelected == ActionType.SellAtPrice.ToString();

        private void UpdateOrderDynamic()
        {
            // With only UseTP2 set this gives "{TP title} TP1 | {TP2 title} TP2". TP3 is added
            // after it only when UseTP3 is set.
            var tp1 = $"{Strings.lblTPTitle} {TP1}";
            if (UseTP2)
                tp1 += $" | {Strings.lblTP2Title} {TP2}";
            if (UseTP3)
                tp1 += $" | {Strings.lblTP3Title} {TP3}";

            // BuyAtPrice and SellAtPrice trade at AtPrice. Every other action uses SymbolValue.
            var tradeAtValue = IsAtPriceActionType ? AtPrice : SymbolValue;
            MessageTosend = string.Format(Strings.lblMessageToSendTrade, ActionTypeSelected, SymbolSelected, tradeAtValue, StopLoss, tp1);
        }

        private void SendTrade()
        {
            SendResult = string.Empty;

            // This check comes before the busy flag is set, so returning here leaves that flag
            // untouched.
            if (!MetatraderApi.MetaTraderManager.IsConnected)
            {
                SendResult = Bot.Resources.UIResources.lblPleaseConnectYourMt4ToBottyBeforeContinue;
                return;
            }

            SendingTradeBusy = true;

            // TP2/TP3 use and the ticked chats are kept only when a trade is sent, not when they
            // are changed.
            SettingsManager.Options.ManualTradeModel.UseTP2 = UseTP2;
            SettingsManager.Options.ManualTradeModel.UseTP3 = UseTP3;

            var chatsToSend = new List<TelegramChat>();
            foreach (var chat in TelegramChatViewModelsList)
                if (chat.IsChecked)
                    chatsToSend.Add(chat.telegramChat);

            SettingsManager.Options.ManualTradeModel.SendToChats = chatsToSend.ToArray();

            // The save runs in the background and is not awaited, so the trade goes ahead whether
            // or not saving succeeds.
            Task.Run(SettingsManager.SaveSettings);

            Task.Run(async () =>
            {
                try
                {
                    // Orders are refreshed first because ExecuteTrade is given
                    // MetaTraderManager.Orders. A lost connection opens the connect window on the
                    // main thread and clears the busy flag so the screen does not stay busy.
                    await MetatraderApi.MetaTraderManager.LoadOrders();
                }
                catch (MtConnectionException exc)
                {
                    await ThreadManager.InvokeOnMainThreadAsync(UIManager.OpenConnectMetatraderWindow);

                    SendingTradeBusy = false;

                    return;
                }

                try
                {
                    ExecuteTrade.Execute(this, ActionTypeSelected, SymbolSelected, SymbolValue, StopLoss, TP1, TP2, TP3, AtPrice, MetatraderApi.MetaTraderManager.Orders);

                    SendResult = "";
                    SendingTradeBusy = false;
                }
                catch (Exception exc)
                {
                    LogManager.CreateLog(exc);

                    // The exception text becomes the result shown. A successful send leaves it
                    // empty.
                    SendResult = exc.Message;
                    SendingTradeBusy = false;
                }
            });
        }

        private void LoadSymbolsToComboBox()
        {
            // must work on main thread
            ThreadManager.InvokeOnMainThreadAsync(LoadMetatrade).Wait();

            var metatraderData = Managers.MetaTraderManager.UpdateAliasSymbols(false);
            var symbols = 0;

            for (; symbols < metatraderData.Length; symbols++)
            {
                var symbol = metatraderData[symbols];
                ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    nv.Add(symbol.SymbolName, symbol.Symbol);
                }).Wait();
            }

            // must work on main thread
            ThreadManager.InvokeOnMainThreadAsync(RunTelegram).Wait();
        }

        public Visibility IsNotDalnoVel
        {
            get => om;
            set
            {
                om = value;
                OnPropertyChanged(nameof(IsNotDalnoVel));
            }
        }

        public ICommand ClearHistoricalCommand => clearHistoricalCommand ??= new CommandHandler(ClearOrders);

        public ICommand CloseAllCommand => pe ??= new CommandHandler(async () => await CloseAllOrders());

        public ICommand CloseAllPositiveCommand => pf ??= new CommandHandler(async () => await CloseAllPositiveOrders());

        public ICommand CloseAllNegativeCommand => pg ??= new CommandHandler(async () => await CloseAllNegativeOrders());

        private static void SendingToTelegram(RunCommandModel args)
        {
            // Until one-click mode is on and its agreement accepted, a call only offers the
            // agreement and returns. Accepting turns the mode on and saves it, but this message is
            // still not sent; a later call sends.
            if (!SettingsManager.Options.OneClickingMode || !SettingsManager.Options.EULAOneClickingMode.Accepted)
            {
                if (UIManager.ShowOneClickingModeEULA())
                {
                    SettingsManager.Options.EULAOneClickingMode.Accepted = true;
                    SettingsManager.Options.EULAOneClickingMode.Asked = true;
                    SettingsManager.Options.OneClickingMode = true;

                    Task.Run(SettingsManager.SaveSettings);
                }

                return;
            }

            // Without a connection the message is dropped with no feedback.
            if (!MetatraderApi.MetaTraderManager.IsConnected)
                return;

            Task.Run(() => SendTelegramMessage(args));
        }

        public string ConnectionBotStatus
        {
            get => on;
            set
            {
                on = value;
                // Only an exact match with the connected or connecting text gives green or orange.
                // Any other status shows red.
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
