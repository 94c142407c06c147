/*
 * Exposes a command, built on first read and reused afterwards, through which a bound control
 * reaches RefreshTelegramStatus.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;
using System.Windows;
using System.Security.Principal;
using WellaVo.Model.Interface;
using WellaVo.WPF;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Properties

        public ICommand RefreshTelegramAccountCommand
        {
            get
            {
                // The field is filled only once, so every read after the first returns the same
                // CommandHandler instance rather than a new one.
                if (mRefreshTelegramAccountCommand == null)
                {
                    mRefreshTelegramAccountCommand = new CommandHandler(RefreshTelegramStatus);
                }
                return mRefreshTelegramAccountCommand;
            }
        }

        #endregion Properties
    }
}
