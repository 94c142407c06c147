using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WellaVo.Managers;
using WellaVo.Command;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
    }
}
