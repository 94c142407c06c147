using WellaVo.Model.Interface;
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged,IDisposable, IPremium
    {
    }
}
