using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Public Properties

        #endregion Public Properties
    }
}
