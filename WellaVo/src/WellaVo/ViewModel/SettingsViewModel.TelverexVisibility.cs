using System;
using WellaVo.Model;
using WellaVo.Command;
using System.ComponentModel;
using System.Windows;
using WellaVo.Managers;
using WellaVo.Settings;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// Represents the Settings window viewmodel
    /// </summary>
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Properties
        /// <summary>
        /// Visibility of the Telverex elements
        /// </summary>
        public Visibility TelverexNotVisible
        {
            // Always collapsed; there is no setter and no change is ever raised for it.
            get
            {
                return Visibility.Collapsed;
            }
        }
        #endregion
    }
}
