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
      private MainTradeRisk mainTradeRisk;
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

      public bool UseSmartPartialSmartSecure { get; set; }

      public bool UseSmartSL { get; set; }

      public bool UseWhenTpIsHit { get; set; }

      /// <summary>
      /// Each override setter runs in a fixed order: notify, then UpdateOverridePips, then save.
      /// </summary>
      public bool UseOverrideSLPips
      {
         get => this.useOverrideSLPips;
         
         set
         {
            this.useOverrideSLPips = value;
            this.OnPropertyChanged(nameof(UseOverrideSLPips));
            this.UpdateOverridePips();
            this.SaveAccountSettings();
         }
      }

      public bool UseOverrideTPPips
      {
         get => this.useOverrideTPPips;
        
         set
         {
            this.useOverrideTPPips = value;
            this.OnPropertyChanged(nameof(UseOverrideTPPips));
            this.UpdateOverridePips();
            this.SaveAccountSettings();
         }
      }

      /// <summary>
      /// Turning this off also clears every dependent partial-closure option. Turning it on leaves
      /// them as they are.
      /// </summary>
      public bool UsePartialClosure
      {
         get => this.usePartialClosure;

         set
         {
            this.usePartialClosure = value;
            this.OnPropertyChanged(nameof(UsePartialClosure));

            // This runs only when the option is turned off. The UI is notified of the parent
            // change before the dependents are reset.
            if (!value) 
            {
               // startWhenOpen is forced to false while the dependents are reset, then restored
               // only if it was true before. Its value after this block is always the same as it
               // was before.
               bool wasStartWhenOpen = startWhenOpen;
               startWhenOpen = false;
               // UseWhenTpIsHit, UseSmartPartialSmartSecure and UseSmartSL are auto-properties, so
               // resetting them raises no change notification and saves nothing. The save at the
               // end of this setter persists them.
               this.UseWhenTpIsHit = false;
               this.UseSmartPartialSmartSecure = false;
               // These two setters each save on their own, so turning this option off saves the
               // account settings three times in all.
               this.UseSmartPartialSmartEntry = false;
               this.UseSmartPartialSmartPips = false;
               this.UseSmartSL = false;
               if (wasStartWhenOpen)
               {
                  startWhenOpen = true;
               }
            }

            this.SaveAccountSettings();
         }
      }

      public bool UseRiskOnEachPair
      {
         get => this.useRiskOnEachPair;

         set
         {
            bool useRiskOnEachPair = value;
            // Enabling this switches mainTradeRisk to EachPair. Disabling it leaves mainTradeRisk
            // unchanged and raises no notification for it.
            if (useRiskOnEachPair) 
            {
               this.mainTradeRisk = MainTradeRisk.EachPair;
            }

            this.useRiskOnEachPair = value;
            this.OnPropertyChanged(nameof(UseRiskOnEachPair));
            this.SaveAccountSettings();
         }
      }

      /// <summary>
      /// The simple toggles below all store the value, notify the UI and save the account settings.
      /// Setting the same value again still notifies and saves.
      /// </summary>
      public bool UseSmartBreakeven
      {
         get => this.useSmartBreakeven;
      
         set
         {
            this.useSmartBreakeven = value;
            this.OnPropertyChanged(nameof(UseSmartBreakeven));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartClose
      {
         get => this.useSmartClose;

         set
         {
            this.useSmartClose = value;
            this.OnPropertyChanged(nameof(UseSmartClose));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartCloseHalf
      {
         get => this.useSmartCloseHalf;
         
         set
         {
            this.useSmartCloseHalf = value;
            this.OnPropertyChanged(nameof(UseSmartCloseHalf));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartEntry
      {
         get => this.useSmartEntry;
      
         set
         {
            this.useSmartEntry = value;
            this.OnPropertyChanged(nameof(UseSmartEntry));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartLaunch
      {
         get => this.useSmartLaunch;
        
         set
         {
            this.useSmartLaunch = value;
            this.OnPropertyChanged(nameof(UseSmartLaunch));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartNotification
      {
         get => this.useSmartNotification;
      
         set
         {
            this.useSmartNotification = value;
            this.OnPropertyChanged(nameof(UseSmartNotification));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartPartialSmartEntry
      {
         get => this.useSmartPartialSmartEntry;
         
         set
         {
            this.useSmartPartialSmartEntry = value;
            this.OnPropertyChanged(nameof(UseSmartPartialSmartEntry));
            this.SaveAccountSettings();
         }
      }

      public bool UseSmartPartialSmartPips
      {
         get => this.useSmartPartialSmartPips;

         set
         {
            this.useSmartPartialSmartPips = value;
            this.OnPropertyChanged(nameof(UseSmartPartialSmartPips));
            this.SaveAccountSettings();
         }
      }
   }
}
