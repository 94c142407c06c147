/*
 * Provides SendChat, which only empties the chat input.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using MetaTraderManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Resets TextChat to an empty string rather than to null.
        /// </summary>
        private void SendChat() => TextChat = string.Empty;

    }
}
