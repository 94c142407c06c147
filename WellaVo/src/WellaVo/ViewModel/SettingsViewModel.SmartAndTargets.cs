/*
 * Holds the bindable settings for smart entry, stop-trade actions, opening with stop-loss or
 * take-profit, and gain and loss targets, along with Telegram connection indicators and a tutorial
 * command. Every setter here except TargetDateTypeList's stores the value and raises
 * PropertyChanged. The saved options also call SaveCurrentSettings, so each edit from the view
 * triggers a save at once. No setter compares with the old value, so assigning the same value
 * still notifies and saves again. The custom start times and the three Telegram visibilities
 * notify but do not save, and the target-date list does neither.
 */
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
        /// This flag is stored separately from SmartEntryInPips. Setting one leaves the other as it
        /// was, so as far as these setters go, both can be true or both false at once.
        /// </summary>
        public bool SmartEntryInPercentage
        {
            get => smartEntryInPercentage;
            set
            {
                smartEntryInPercentage = value;
                OnPropertyChanged(nameof(SmartEntryInPercentage));
                SaveCurrentSettings();
            }
        }

        public bool SmartEntryInPips
        {
            get => smartEntryInPips;
            set
            {
                smartEntryInPips = value;
                OnPropertyChanged(nameof(SmartEntryInPips));
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Numeric entries such as this percentage, and the pips, shift, stop-loss and
        /// trailing-stop values below, are kept as the raw text from the view. Nothing here parses
        /// them or checks their range, so an empty or non-numeric string is saved as it is.
        /// </summary>
        public string
            SmartLaunchPercentage
        {
            get => smartLaunchPercentage;
            set
            {
                smartLaunchPercentage = value;
                OnPropertyChanged(nameof(SmartLaunchPercentage));
                SaveCurrentSettings();
            }
        }

        public string
            SmartPips
        {
            get => smartPips;
            set
            {
                smartPips = value;
                OnPropertyChanged(nameof(SmartPips));
                SaveCurrentSettings();
            }
        }

        public string
            SmartShift
        {
            get => smartShift;
            set
            {
                smartShift = value;
                OnPropertyChanged(nameof(SmartShift));
                SaveCurrentSettings();
            }
        }

        public string
            SmartSLValue
        {
            get => smartSLValue;
            set
            {
                smartSLValue = value;
                OnPropertyChanged(nameof(SmartSLValue));
                SaveCurrentSettings();
            }
        }

        public string SmartTrailingStop
        {
            get => smartTrailingStop;
            set
            {
                smartTrailingStop = value;
                OnPropertyChanged(nameof(SmartTrailingStop));
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Unlike the smart-entry options, this setter names the property with a string literal and
        /// never calls SaveCurrentSettings, so changing the time only updates bindings.
        /// </summary>
        public DateTime StartCustomTime1
        {
            get => startCustomTime1;
            set
            {
                startCustomTime1 = value;
                OnPropertyChanged("StartCustomTime1");
            }
        }

        public DateTime StartCustomTime2
        {
            get => startCustomTime2;
            set
            {
                startCustomTime2 = value;
                OnPropertyChanged("StartCustomTime2");
            }
        }

        /// <summary>
        /// Built on first read and cached in startTutorialCommand, so every read returns the same command instance.
        /// </summary>
        public ICommand StartTutorialCommand =>
            startTutorialCommand ?? (startTutorialCommand = new CommandHandler(ShowFirstTutorialStep));

        /// <summary>
        /// The three stop-trade action flags are separate fields. None of these setters clears the
        /// others, so more than one of them can be true at the same time.
        /// </summary>
        public bool StopTradeActionBenefit
        {
            get => stopTradeActionBenefit;
            set
            {
                stopTradeActionBenefit = value;
                OnPropertyChanged(nameof(StopTradeActionBenefit));
                SaveCurrentSettings();
            }
        }

        public bool StopTradeActionBoth
        {
            get => stopTradeActionBoth;
            set
            {
                stopTradeActionBoth = value;
                OnPropertyChanged(nameof(StopTradeActionBoth));
                SaveCurrentSettings();
            }
        }

        public bool StopTradeActionDeficit
        {
            get => stopTradeActionDeficit;
            set
            {
                stopTradeActionDeficit = value;
                OnPropertyChanged(nameof(StopTradeActionDeficit));
                SaveCurrentSettings();
            }
        }

        public bool TakeSlOpen
        {
            get => takeSlOpen;
            set
            {
                takeSlOpen = value;
                OnPropertyChanged(nameof(TakeSlOpen));
                SaveCurrentSettings();
            }
        }

        public bool TakeTpOpen
        {
            get => takeTpOpen;
            set
            {
                takeTpOpen = value;
                OnPropertyChanged(nameof(TakeTpOpen));
                SaveCurrentSettings();
            }
        }

        #region Settings

        #region Public Properties

        /// <summary>
        /// Exposes targetDateTypes directly. Replacing the whole collection raises no
        /// PropertyChanged, so bound controls only see item changes inside the current collection,
        /// which ObservableCollection reports by itself.
        /// </summary>
        public ObservableCollection<ComboBoxItem> TargetDateTypeList
        {
            get => targetDateTypes;
            set => targetDateTypes = value;
        }

        /// <summary>
        /// The connection indicators are view state only. Their setters notify but never save, so
        /// they are not kept with the settings.
        /// </summary>
        public Visibility TelegramBotConnectedVisibility
        {
            get => telegramBotConnectedVisibility;
            set
            {
                telegramBotConnectedVisibility = value;
                OnPropertyChanged("TelegramBotConnectedVisibility");
            }
        }

        public Visibility TelegramConnectedVisibility
        {
            get => telegramConnectedVisibility;
            set
            {
                telegramConnectedVisibility = value;
                OnPropertyChanged(nameof(TelegramConnectedVisibility));
            }
        }

        public Visibility TelegramConnectingVisibility
        {
            get => telegramConnectingVisibility;
            set
            {
                telegramConnectingVisibility = value;
                OnPropertyChanged(nameof(TelegramConnectingVisibility));
            }
        }

        /// <summary>
        /// SaveCurrentSettings runs after the notification, so listeners already see the new target
        /// before the save is attempted, even if that save then fails.
        /// </summary>
        public string TargetGainPercentage
        {
            get => targetGainPercentage;
            set
            {
                targetGainPercentage = value;
                OnPropertyChanged(nameof(TargetGainPercentage));
                SaveCurrentSettings();
            }
        }

        public string TargetLoosePercentage
        {
            get => targetLoosePercentage;
            set
            {
                targetLoosePercentage = value;
                OnPropertyChanged(nameof(TargetLoosePercentage));
                SaveCurrentSettings();
            }
        }

        #endregion Public Properties
        #endregion Settings
    }
}
