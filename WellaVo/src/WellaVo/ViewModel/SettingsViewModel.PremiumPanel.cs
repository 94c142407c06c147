/*
 * Exposes the visibility of a premium panel, stored in a field that other parts of the class can
 * also assign.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using Bot.Resources;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Propiedades de paneles

        /// <summary>
        /// Backed by mBotStatusVisibility, so direct writes to that field change the returned value
        /// without a notification under this name. The setter notifies even when the value is
        /// unchanged.
        /// </summary>
        public Visibility BottyPremiumVisibility { get { return mBotStatusVisibility; } set { mBotStatusVisibility = value; OnPropertyChanged("BottyPremiumVisibility"); } }

        #endregion

        #region Propiedades de ventanas

        #endregion

        #region Métodos Bot Connect

        #endregion

    }
}
