/*
 * Gates one-click actions behind an opt-in. When the mode is off or its agreement unaccepted, a
 * call only shows the agreement and, on acceptance, enables the mode and saves settings. Otherwise
 * the action runs on a background task while MetaTraderManager is connected.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Properties;
using WellaVo.Settings;
using WellaVo.Telegram;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.ViewModel.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {

        #region Commands

        #endregion


        #region One-click mode

        private static void OneClickingTask(Action callback)
        {

            // Either flag being off sends the user through the agreement again, even if it was
            // accepted before.
            if (!SettingsManager.Options.OneClickingMode || !SettingsManager.Options.EULAOneClickingMode.Accepted)
            {
                if (!UIManager.ShowOneClickingModeEULA()) return;

                SettingsManager.Options.EULAOneClickingMode.Accepted = true;
                SettingsManager.Options.EULAOneClickingMode.Asked = true;
                SettingsManager.Options.OneClickingMode = true;

                // Settings are saved off the calling thread, and the callback is not run, so the
                // user must click again.
                Task.Run(SettingsManager.SaveSettings);
                return;
            }

            // Returns silently when not connected.
            if (!MetatraderApi.MetaTraderManager.IsConnected) return;

            Task.Run(callback);
        }

        #endregion


        #region MT Connection and status

        // Telegram


        #endregion

        #region Conversation List

        #endregion



        #region Historical List


        #endregion
    }
}
