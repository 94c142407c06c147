/*
 * Exposes the settings screen's connection commands: connect the Telegram account, and disconnect
 * the bot, MetaTrader and the Telegram account. Each property builds its CommandHandler on first
 * use and keeps it in a backing field. The actions are methods of this view model, except the bot
 * disconnect.
 */
using Bot.Resources;
using RestClientBotty;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Input;
using WellaVo.Managers;
using WellaVo.Command;
using System.Security.Cryptography;
using WellaVo.Model.Interface;
using System.Security.Principal;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace WellaVo.ViewModel
{   
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {

        /// <summary>
        /// Commands are created lazily on first access and then reused, so the view always binds to
        /// the same instance.
        /// </summary>
        public ICommand ConnectTelegramCommand => mConnectTelegramCommand ?? (mConnectTelegramCommand = new CommandHandler(() => TelegramClientAccountConnect()));

        /// <summary>
        /// Unlike its neighbours, this command calls TelegramBotManager directly rather than a
        /// method of this view model.
        /// </summary>
        public ICommand DisconnectBotCommand => mDisconnectBotCommand ?? (mDisconnectBotCommand = new CommandHandler(() => TelegramBotManager.DisconnectTelegramBot()));
        public ICommand DisconnectMetatraderCommand => mDisconnectMetatraderCommand ?? (mDisconnectMetatraderCommand = new CommandHandler(() => DisconnectMetatrader()));
        public ICommand DisconnectTelegramCommand => mDisconnectTelegramCommand ?? (mDisconnectTelegramCommand = new CommandHandler(() => DisconnectTelegramAccountAsync()));

    }
}
