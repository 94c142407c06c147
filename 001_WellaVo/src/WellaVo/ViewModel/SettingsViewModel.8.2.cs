using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WellaVo.Managers;
using WellaVo.Command;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using WellaVo.Model.Interface;
using WellaVo.View;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Unlike the trade settings below, the start times only raise change notification and
        /// never call SetEAInputsTimer, so editing them alone schedules no settings push.
        /// </summary>
        public DateTime StartCustomTime1
        {
            get
            {
                return anl;
            }
            set
            {
                anl = value;
                OnPropertyChanged("StartCustomTime1");
            }
        }

        public DateTime StartCustomTime2
        {
            get
            {
                return anm;
            }
            set
            {
                anm = value;
                OnPropertyChanged("StartCustomTime2");
            }
        }

        /// <summary>
        /// The command is created on first read and cached, so every later read returns the same
        /// instance.
        /// </summary>
        public ICommand StartTutorialCommand => ann ??= new CommandHandler(UIManager.ShowTutorialViewCommand);

        /// <summary>
        /// The three stop-trade flags are stored independently; setting one here never clears the
        /// other two, so more than one can be true at once.
        /// </summary>
        public bool StopTradeActionBenefit
        {
            get
            {
                return ano;
            }
            set
            {
                ano = value;
                OnPropertyChanged("StopTradeActionBenefit");
                // Notification is raised before the timer call, and each flag change calls it
                // once, so toggling several flags calls it several times.
                SetEAInputsTimer();
            }
        }

        public bool StopTradeActionBoth
        {
            get
            {
                return anp;
            }
            set
            {
                anp = value;
                OnPropertyChanged("StopTradeActionBoth");
                SetEAInputsTimer();
            }
        }

        public bool StopTradeActionDeficit
        {
            get
            {
                return anq;
            }
            set
            {
                anq = value;
                OnPropertyChanged("StopTradeActionDeficit");
                SetEAInputsTimer();
            }
        }

        public bool TakeSlOpen
        {
            get
            {
                return anr;
            }
            set
            {
                anr = value;
                OnPropertyChanged("TakeSlOpen");
                SetEAInputsTimer();
            }
        }

        public bool TakeTpOpen
        {
            get
            {
                return ans;
            }
            set
            {
                ans = value;
                OnPropertyChanged("TakeTpOpen");
                SetEAInputsTimer();
            }
        }

        /// <summary>
        /// The setter raises no change notification, so replacing the whole collection is not seen
        /// by existing bindings; only adding or removing items updates them.
        /// </summary>
        public ObservableCollection<ComboBoxItem> TargetDateTypeList
        {
            get
            {
                return aqh;
            }
            set
            {
                aqh = value;
            }
        }

        /// <summary>
        /// Kept as raw text with no parsing or range check here, so empty or non-numeric input is
        /// stored and still triggers the timer.
        /// </summary>
        public string TargetGainPercentage
        {
            get
            {
                return ant;
            }
            set
            {
                ant = value;
                OnPropertyChanged("TargetGainPercentage");
                SetEAInputsTimer();
            }
        }

        public string TargetLoosePercentage
        {
            get
            {
                return anu;
            }
            set
            {
                anu = value;
                OnPropertyChanged("TargetLoosePercentage");
                SetEAInputsTimer();
            }
        }

        public Visibility TelegramBotConnectedVisibility
        {
            get => anv;
            set
            {
                anv = value;
                OnPropertyChanged("TelegramConnectedVisibility");
            }
        }

        public Visibility TelegramConnectedVisibility => anw;

        public Visibility TelegramConnectingVisibility
        {
            get
            {
                return no;
            }
            set
            {
                no = value;
                OnPropertyChanged("TelegramConnectingVisibility");
            }
        }

        public ICommand TPSlOpenSettingCommand => anx ??= new CommandHandler(UIManager.ShowTpSlOpenSettingCommand);

        /// <summary>
        /// Visibility properties only drive the view and never call SetEAInputsTimer.
        /// </summary>
        public Visibility TPVisibility
        {
            get
            {
                return any;
            }
            set
            {
                any = value;
                OnPropertyChanged("TPVisibility");
            }
        }

        public Visibility TradeStopperVisibility
        {
            get
            {
                return anz;
            }
            set
            {
                anz = value;
                OnPropertyChanged("TradeStopperVisibility");
            }
        }
    }
}
