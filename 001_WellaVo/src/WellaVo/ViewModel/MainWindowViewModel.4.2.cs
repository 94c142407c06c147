using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Properties

        public ObservableCollection<string> ActionTypeList
        {
            get=>mt;
            set => mt = value;
        }

        public string ActionTypeSelected => mf;

        public string AtPrice
        {
            get=> mg;
            set
            {
                mg = value;
                // ph runs on every set, even when the value has not changed.
                ph();
               OnPropertyChanged(nameof(AtPrice));
            }
        }

        public ObservableCollection<string> ListSymbols
        {
            get=>mu;
            set => mu = value;
        }

        public string MessageTosend
        {
            get=>mh;
            set
            {
                mh = value;
                OnPropertyChanged(nameof(MessageTosend));
            }
        }

        public bool SendingTradeBusy
        {
            get=>sendingTradeBusy;
            set
            {
                sendingTradeBusy = value;
                OnPropertyChanged(nameof(SendingTradeBusy));
            }
        }

        public string SendResult
        {
            get=>mi;
            set
            {
                mi = value;
                OnPropertyChanged(nameof(SendResult));
            }
        }

        public bool SendToMyMetatrader
        {
            get=>mj;
            set
            {
                mj = value;
                OnPropertyChanged("SendToMyFillingChannel");
            }
        }

        public bool SendToTelegramChannel => mk;

        public ICommand SendTradeCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                var icommand = sendTradeCommand;
                if (icommand == null)
                {
                    icommand = sendTradeCommand = new CommandHandler(@or);
                }

                return icommand;
            }
        }

        public string StopLoss
        {
            get=>ml;
            set
            {
                ml = value;
                // ph runs on every set, even when the value has not changed.
                ph();
               OnPropertyChanged("StopLoss");
            }
        }

        #endregion

        #region Methods

        private void ActionsOnAction()
        {
            ok();
        }

        private void AddActionTask(ref List<Task> fillingTasks, bool sendToTelegramChannel)
        {
            // The task is created but not started; the caller must start it. Only one of pt or pu
            // is queued per call.
            fillingTasks.Add(sendToTelegramChannel
                ? new Task(pt)
                : new Task(pu));
        }

        private void ShowBotChatState()
        {
            // A missing Bot counts the same as a missing BotChat.
            var botChat = SettingsManager.Options.Bot?.BotChat;
            var conditionPass = botChat != null;
            if (conditionPass)
            {
                // Runs pr on the thread pool without awaiting it, so its exceptions are not
                // observed here.
                Task.Run(pr);
            }
            else
            {
                // The current TextChat is passed to oc before it is cleared below.
                oc(TextChat, false);
                oc(TelegramClientManager.IsConnected
                    ? UIResources.lblBottyNotLinkForTheMomentPleaseConnectYourTelegramAccountAndSetup
                    : UIResources.lblYourTelegramAccountIsNotConnected, true);
                TextChat = string.Empty;
            }
        }

        private void AddMessageText(string actionTypeSelected)
        {
            // Reselecting the same action type does nothing.
            if (actionTypeSelected == lv)
            {
                return;
            }

            // lv is updated before sending, so if the send fails, picking the same action again is
            // still skipped.
            lv = actionTypeSelected;
            var botChat = SettingsManager.Options.Bot?.BotChat;
            if (botChat == null)
            {
                oc(actionTypeSelected, true);
            }
            else
            {
                // Wait blocks the calling thread until of finishes, and any failure surfaces here
                // as an AggregateException.
                of(actionTypeSelected, qb, 0).Wait();
            }
        }

        private void StartBackgroundTask()
        {
            // Runs pv without awaiting it.
            Task.Run(pv);
        }

        #endregion
    }
}
