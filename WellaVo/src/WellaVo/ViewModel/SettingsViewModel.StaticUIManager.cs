using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using MetatraderApi;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using static WellaVo.Managers.UIManager;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
    }
}
