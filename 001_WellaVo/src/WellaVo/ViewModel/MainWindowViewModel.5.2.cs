using Bot.Resources;
using MetatraderApi;
using Newtonsoft.Json;
using WellaVo.Commands;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utilities;
using WellaVo.ViewModel.Data;
using WellaVo.ViewModel.MVVM;
using WellaVo.ViewModel.Utilities;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Application = System.Windows.Application;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region "Public Properties"

        #region "Manual Trade"

        public string SymbolSelected
        {
            get => mm;
            set
            {
                mm = value;
                // This raises "SelectedSymbol", not the property's own name, and then refreshes
                // the symbol value.
                OnPropertyChanged("SelectedSymbol");
                UpdateSymbolValue();
            }
        }

        public string SymbolValue
        {
            get => hq;
            set
            {
                hq = value;
                OnPropertyChanged("Symbol");
            }
        }

        public ObservableCollection<TelegramChatViewModel> TelegramChatViewModelsList
        {
            get => mv;
            set => mv = value;
        }

        public string TP1
        {
            get => mn;
            set
            {
                mn = value;
                OnPropertyChanged("TP1");
                GenerateMessageTosend();
            }
        }

        public string TP2
        {
            get => mo;
            set
            {
                mo = value;
                OnPropertyChanged("TP2");
                GenerateMessageTosend();
            }
        }

        public string TP3
        {
            get => mp;
            set
            {
                mp = value;
                OnPropertyChanged("TP3");
                GenerateMessageTosend();
            }
        }

        public bool UsePendingOrder
        {
            get => mq;
            set
            {
                mq = value;
                OnPropertyChanged("UsePendingOrder");
                GenerateMessageTosend();
            }
        }

        public bool UseTP2
        {
            get => mr;
            set
            {
                mr = value;
                OnPropertyChanged("UseTp2");
                GenerateMessageTosend();
            }
        }

        public bool UseTP3
        {
            get => ms;
            set
            {
                ms = value;
                OnPropertyChanged("UseTp3");
                GenerateMessageTosend();
            }
        }

        #endregion

        #endregion

        #region "Private functions"

        private void GenerateMessageTosend()
        {
            var message = "";
            // A pending order shows its entry price (AtPrice) instead of the live symbol value, so
            // the text always matches the order type.
            var symbolValue = IsPendingOrder ? AtPrice : SymbolValue;
            var order = (
                $@"Symbol: {SymbolSelected}{Environment.NewLine}OpenPrice: {symbolValue}{Environment.NewLine}Action: {ActionTypeSelected}{Environment.NewLine}SL: {StopLoss}{Environment.NewLine}TP: {TP1}");
            // TP2 and TP3 are appended only when enabled, so one to three TP lines appear, always
            // in TP1, TP2, TP3 order.
            if (UseTP2)
                order += $"{Environment.NewLine}TP: {TP2}";
            if (UseTP3)
                order += $"{Environment.NewLine}TP: {TP3}";

            message = order;

            MessageTosend = message;
        }

        private void SendTrade()
        {
            SendResult = "";
            // Nothing is saved or sent while the terminal is disconnected; the user only sees the
            // connect prompt.
            if (!MetaTraderManager.IsConnected)
            {
                SendResult = UIResources.lblPleaseConnectYourMt4ToBottyBeforeContinue;
                return;
            }

            SendingTradeBusy = true;

            #region "Save manual trade settings"

            SettingsManager.Options.ManualTradeModel.UseTP2 = UseTP2;
            SettingsManager.Options.ManualTradeModel.UseTP3 = UseTP3;
            SettingsManager.Options.ManualTradeModel.SendToMetatrader = SendToMyMetatrader;

            // Only checked chats are kept, and the selection is written into the saved options so
            // it is restored next time.
            var chatsToUse = new List<TelegramChat>();
            foreach (var chat in TelegramChatViewModelsList)
            {
                var isChecked = chat.IsChecked;
                if (!isChecked) continue;
                chatsToUse.Add(chat.telegramChat);
            }


            SettingsManager.Options.ManualTradeModel.SendToChats = chatsToUse.ToArray();

            // Saving runs in the background and is not awaited, so sending does not wait for it
            // and a save failure does not stop the send.
            Task.Run(SettingsManager.SaveSettings);

            #endregion

            Task.Run(async () =>
            {
                // The chat list is copied on the UI thread before the background loop walks it.
                var tlgmChats = Application.Current.Dispatcher.Invoke(() => chatsToUse.ToList());

                // Chats are sent one at a time, each awaited before the next. The message is read
                // from MessageTosend at send time, so later edits to the fields can change what
                // remaining chats receive.
                foreach (var chat in tlgmChats)
                    await Task.Run(() => TelegramSignalCopy.SendManualTrade(chat, MessageTosend));
            });
        }

        #endregion
    }
}
