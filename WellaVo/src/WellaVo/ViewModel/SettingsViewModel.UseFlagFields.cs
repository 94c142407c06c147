/*
 * Holds the settings screen's on/off switches as plain boolean fields of the partial view model;
 * apart from the static startWhenOpen, each field belongs to one instance.
 */
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace WellaVo.ViewModel
{
   public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
   {
      /// <summary>
      /// This field is static, so it is shared by every SettingsViewModel instance, not kept per
      /// account.
      /// </summary>
      private static bool startWhenOpen;
      /// <summary>
      /// Each of these starts as false by the C# default, and writing one directly raises no
      /// PropertyChanged for bound views.
      /// </summary>
      private bool useOverrideSLPips;
      private bool useOverrideTPPips;
      private bool usePartialClosure;
      private bool useRiskOnEachPair;
      private bool useSmartBreakeven;
      private bool useSmartClose;
      private bool useSmartCloseHalf;
      private bool useSmartEntry;
      private bool useSmartLaunch;
      private bool useSmartNotification;
      private bool useSmartPartialSmartEntry;
      private bool useSmartPartialSmartPips;

   }
}
