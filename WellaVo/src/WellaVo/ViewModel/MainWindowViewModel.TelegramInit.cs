/*
 * Connects the Telegram client when the main window starts. It shows the connecting indicator,
 * awaits PreConnectionTelegram, then, on the main thread, sets the status label to connected or
 * disconnected and hides the indicator again.
 */
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using Bot.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;
using TelegramWrapper.Model;
using RestClientBotty;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using TelegramWrapper;
using Newtonsoft.Json;

using WellaVo;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
    async Task InitBotty()
    {
        TelegramConnectingVisibility = Visibility.Visible;
        await TelegramClientManager.PreConnectionTelegram().ConfigureAwait(false);
        // IsConnected is read once, after the pre-connection step has finished, and the label
        // shows only that one reading.
        var task = TelegramClientManager.IsConnected;

        // After ConfigureAwait(false) this may be a pool thread, so the bound properties are set
        // on the main thread.
        ThreadManager.InvokeOnMainThreadAsync(() =>
        {
            ConnectionTelegramStatus = task ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
            TelegramConnectingVisibility = Visibility.Collapsed;
        });
    }

}
