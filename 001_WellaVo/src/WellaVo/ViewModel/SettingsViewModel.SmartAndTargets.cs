using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Compression;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Model.Interface;
using WellaVo.WPF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestClientBotty;
using static System.Net.HttpStatusCode;

namespace WellaVo.ViewModel
{
public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Setting this does not clear SmartEntryInPips; the two flags are stored independently.
        /// Like the other setters here, it never compares old and new values, so assigning the same
        /// value still raises both notifications.
        /// </summary>
        public bool SmartEntryInPercentage
        {
            get => flag20;
            set
            {
                flag20 = value;
                OnPropertyChanged(nameof(SmartEntryInPercentage));
                // The screen is notified first, then the settings logic is told of the change.
                SaveCurrentSettings();
            }
        }

        public bool SmartEntryInPips
        {
            get => flag21;
            set
            {
                flag21 = value;
                OnPropertyChanged(nameof(SmartEntryInPips));
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Stored as typed, with no parsing or range check here; null or empty text is passed on
        /// unchanged.
        /// </summary>
        public string
            SmartLaunchPercentage
        {
            get => text35;
            set
            {
                text35 = value;
                OnPropertyChanged(nameof(SmartLaunchPercentage));
                SaveCurrentSettings();
            }
        }

        public string
            SmartPips
        {
            get => text36;
            set
            {
                text36 = value;
                OnPropertyChanged(nameof(SmartPips));
                SaveCurrentSettings();
            }
        }

        public string
            SmartShift
        {
            get => text37;
            set
            {
                text37 = value;
                OnPropertyChanged(nameof(SmartShift));
                SaveCurrentSettings();
            }
        }

        public string
            SmartSLValue
        {
            get => text38;
            set
            {
                text38 = value;
                OnPropertyChanged(nameof(SmartSLValue));
                SaveCurrentSettings();
            }
        }

        public string SmartTrailingStop
        {
            get => text39;
            set
            {
                text39 = value;
                OnPropertyChanged(nameof(SmartTrailingStop));
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Only refreshes the screen; unlike the trading options, this never calls
        /// OnSettingChanged. The name is a literal string, so renaming the property means changing
        /// it here too.
        /// </summary>
        public DateTime StartCustomTime1
        {
            get => date03;
            set
            {
                date03 = value;
                OnPropertyChanged("StartCustomTime1");
            }
        }

        public DateTime StartCustomTime2
        {
            get => date04;
            set
            {
                date04 = value;
                OnPropertyChanged("StartCustomTime2");
            }
        }

        /// <summary>
        /// Built on first read and cached in command21, so every read returns the same command instance.
        /// </summary>
        public ICommand StartTutorialCommand =>
            command21 ?? (command21 = new CommandHandler(ShowFirstTutorialStep));

        /// <summary>
        /// Setting this does not clear StopTradeActionBoth or StopTradeActionDeficit; each flag is
        /// stored on its own.
        /// </summary>
        public bool StopTradeActionBenefit
        {
            get => flag22;
            set
            {
                flag22 = value;
                OnPropertyChanged(nameof(StopTradeActionBenefit));
                SaveCurrentSettings();
            }
        }

        public bool StopTradeActionBoth
        {
            get => flag23;
            set
            {
                flag23 = value;
                OnPropertyChanged(nameof(StopTradeActionBoth));
                SaveCurrentSettings();
            }
        }

        public bool StopTradeActionDeficit
        {
            get => flag24;
            set
            {
                flag24 = value;
                OnPropertyChanged(nameof(StopTradeActionDeficit));
                SaveCurrentSettings();
            }
        }

        public bool TakeSlOpen
        {
            get => flag25;
            set
            {
                flag25 = value;
                OnPropertyChanged(nameof(TakeSlOpen));
                SaveCurrentSettings();
            }
        }

        public bool TakeTpOpen
        {
            get => flag26;
            set
            {
                flag26 = value;
                OnPropertyChanged(nameof(TakeTpOpen));
                SaveCurrentSettings();
            }
        }

        #region Settings

        #region Public Properties

        /// <summary>
        /// The setter raises no change notification, so bindings keep showing the old collection if
        /// it is replaced.
        /// </summary>
        public ObservableCollection<ComboBoxItem> TargetDateTypeList
        {
            get => targetDateTypes;
            set => targetDateTypes = value;
        }

        /// <summary>
        /// Display state only, so it never triggers OnSettingChanged.
        /// </summary>
        public Visibility TelegramBotConnectedVisibility
        {
            get => visibility03;
            set
            {
                visibility03 = value;
                OnPropertyChanged("TelegramBotConnectedVisibility");
            }
        }

        public Visibility TelegramConnectedVisibility
        {
            get => visibility04;
            set
            {
                visibility04 = value;
                OnPropertyChanged(nameof(TelegramConnectedVisibility));
            }
        }

        public Visibility TelegramConnectingVisibility
        {
            get => visibility11;
            set
            {
                visibility11 = value;
                OnPropertyChanged(nameof(TelegramConnectingVisibility));
            }
        }

        public string TargetGainPercentage
        {
            get => text40;
            set
            {
                text40 = value;
                OnPropertyChanged(nameof(TargetGainPercentage));
                SaveCurrentSettings();
            }
        }

        public string TargetLoosePercentage
        {
            get => text41;
            set
            {
                text41 = value;
                OnPropertyChanged(nameof(TargetLoosePercentage));
                SaveCurrentSettings();
            }
        }

        #endregion Public Properties
        #endregion Settings
    }
}
