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
using static WellaVo.Const.Extras;
using static WellaVo.Const.Trading;
using static Helper.MTConstants;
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
            get => aiz;
            set
            {
                aiz = value;
                OnPropertyChanged(nameof(SmartEntryInPercentage));
                // The screen is notified first, then the settings logic is told of the change.
                OnSettingChanged();
            }
        }

        public bool SmartEntryInPips
        {
            get => aja;
            set
            {
                aja = value;
                OnPropertyChanged(nameof(SmartEntryInPips));
                OnSettingChanged();
            }
        }

        /// <summary>
        /// Stored as typed, with no parsing or range check here; null or empty text is passed on
        /// unchanged.
        /// </summary>
        public string
            SmartLaunchPercentage
        {
            get => ajb;
            set
            {
                ajb = value;
                OnPropertyChanged(nameof(SmartLaunchPercentage));
                OnSettingChanged();
            }
        }

        public string
            SmartPips
        {
            get => ajc;
            set
            {
                ajc = value;
                OnPropertyChanged(nameof(SmartPips));
                OnSettingChanged();
            }
        }

        public string
            SmartShift
        {
            get => ajd;
            set
            {
                ajd = value;
                OnPropertyChanged(nameof(SmartShift));
                OnSettingChanged();
            }
        }

        public string
            SmartSLValue
        {
            get => aje;
            set
            {
                aje = value;
                OnPropertyChanged(nameof(SmartSLValue));
                OnSettingChanged();
            }
        }

        public string SmartTrailingStop
        {
            get => ajf;
            set
            {
                ajf = value;
                OnPropertyChanged(nameof(SmartTrailingStop));
                OnSettingChanged();
            }
        }

        /// <summary>
        /// Only refreshes the screen; unlike the trading options, this never calls
        /// OnSettingChanged. The name is a literal string, so renaming the property means changing
        /// it here too.
        /// </summary>
        public DateTime StartCustomTime1
        {
            get => ajg;
            set
            {
                ajg = value;
                OnPropertyChanged("StartCustomTime1");
            }
        }

        public DateTime StartCustomTime2
        {
            get => ajh;
            set
            {
                ajh = value;
                OnPropertyChanged("StartCustomTime2");
            }
        }

        /// <summary>
        /// Built on first read and cached in aji, so every read returns the same command instance.
        /// </summary>
        public ICommand StartTutorialCommand =>
            aji ?? (aji = new CommandHandler(StartTutorial));

        /// <summary>
        /// Setting this does not clear StopTradeActionBoth or StopTradeActionDeficit; each flag is
        /// stored on its own.
        /// </summary>
        public bool StopTradeActionBenefit
        {
            get => ajj;
            set
            {
                ajj = value;
                OnPropertyChanged(nameof(StopTradeActionBenefit));
                OnSettingChanged();
            }
        }

        public bool StopTradeActionBoth
        {
            get => ajk;
            set
            {
                ajk = value;
                OnPropertyChanged(nameof(StopTradeActionBoth));
                OnSettingChanged();
            }
        }

        public bool StopTradeActionDeficit
        {
            get => ajl;
            set
            {
                ajl = value;
                OnPropertyChanged(nameof(StopTradeActionDeficit));
                OnSettingChanged();
            }
        }

        public bool TakeSlOpen
        {
            get => ajm;
            set
            {
                ajm = value;
                OnPropertyChanged(nameof(TakeSlOpen));
                OnSettingChanged();
            }
        }

        public bool TakeTpOpen
        {
            get => ajn;
            set
            {
                ajn = value;
                OnPropertyChanged(nameof(TakeTpOpen));
                OnSettingChanged();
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
            get => ani;
            set => ani = value;
        }

     
        /// <summary>
        /// Display state only, so it never triggers OnSettingChanged.
        /// </summary>
        public Visibility TelegramBotConnectedVisibility
        {
            get => ajq;
            set
            {
                ajq = value;
                OnPropertyChanged("TelegramBotConnectedVisibility");
            }
        }

        /// <summary>
        /// Read-only here, and no notification is raised from this class for it.
        /// </summary>
        public Visibility TelegramConnectedVisibility => ajr;

        public Visibility TelegramConnectingVisibility
        {
            get => ph;
            set
            {
                ph = value;
                OnPropertyChanged(nameof(TelegramConnectingVisibility));
            }
        }
        



        public string TargetGainPercentage
        {
            get => ajo;
            set
            {
                ajo = value;
                OnPropertyChanged(nameof(TargetGainPercentage));
                OnSettingChanged();
            }
        }

        public string TargetLoosePercentage
        {
            get => ajp;
            set
            {
                ajp = value;
                OnPropertyChanged(nameof(TargetLoosePercentage));
                OnSettingChanged();
            }
        }

        #endregion Public Properties
        #endregion Settings
    }
}
