using WellaVo.ViewModel.Views;
using System;
using System.ComponentModel;
using System.Windows;
using Telegram.Bot;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
    }
}
