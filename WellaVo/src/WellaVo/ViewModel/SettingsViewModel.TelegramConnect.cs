/*
 * Connects the settings screen to Telegram by showing a modal connection window, then starting the
 * connection preparation and the bot connection on thread-pool tasks once it closes. The bot step
 * reports its result through ConnectionBotStatus as a localized connected or disconnected label.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MtApi;
using Newtonsoft.Json;
using RestClientBotty;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Properties

        #endregion

        #region Public methods

        #endregion
        #region Private methods

        #region Member/Check

        #endregion

        #region Bot
        private void ConnectionBotMethods()
        {
            TelegramBotManager.ConnectTelegramBotClient();

            // IsConnected is read after the connect call returns, so the label shows whatever
            // state the manager holds at that moment.
            ConnectionBotStatus = TelegramBotManager.IsConnected ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
         
        }

        #endregion

        /// <summary>
        /// To connec the client on the telegram client account
        /// </summary>
        private void TelegramClientAccountConnect()
        {
            //Launch the windows
            var telegramClietnConnectionWindows = new Windows.TelegramConnectionWindows();
            // ShowDialog blocks until the window closes, so the tasks below start only after the
            // user is done with it.
            telegramClietnConnectionWindows.ShowDialog();

            Task.Run(PrepareTelegramConnection);
            // Neither task is awaited and both run concurrently, so nothing makes the bot
            // connection wait for PrepareTelegramConnection to finish.
            Task.Run(ConnectionBotMethods);
        }
        #endregion

    }
}
