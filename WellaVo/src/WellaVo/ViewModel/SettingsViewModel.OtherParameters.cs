using WellaVo.Command;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using MtApi;
using MtApi5;
using System;
using System.ComponentModel;
using System.Windows;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region [Autre parametre]
        #endregion
    }
}
