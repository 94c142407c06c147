using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    /* Description:
     * Databinding for the settings-view
     * 
     * Elements:
     * INotifyPropertyChange: Gives the logic to detect a change of a property
     * IDisposeable: Used to clean up objects related to this view
     * IPremium: Holds information if the premium feature is off or on
     */
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {

        #region public variables

        #endregion
    }
}
