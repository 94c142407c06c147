using WellaVo.Model.Interface;
using MetatraderApi.Enums;
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged,IDisposable, IPremium
    {
        /// <summary>
        /// Bound to a ComboBoxItem, so the chosen date target type is stored as the WPF item itself
        /// rather than a plain value.
        /// </summary>
        public ComboBoxItem SelectedTargetDateType
        {
            get
            {
                return amz;
            }

            set
            {
                amz = value;
                OnPropertyChanged("SelectedTargetDateType");
                // Every setter saves at once, so each single edit writes the settings again, even
                // when the value has not changed.
                Save();
            }
        }

        public bool SendTP1
        {
            get
            {
                return ana;
            }

            set
            {
                // The field is set before notifying and before UpdateTakeProfits, so both see the
                // new flag instead of the old one.
                ana = value;
                OnPropertyChanged("SendTP1");
                // The three TP flags are worked out together, so toggling any one of them rebuilds
                // the take-profit selection from all three.
                UpdateTakeProfits();
                // Save runs last, after the take-profit selection has been updated from this
                // change.
                Save();
            }
        }

        public bool SendTP2
        {
            get
            {
                return anb;
            }

            set
            {
                anb = value;
                OnPropertyChanged("SendTP2");
                UpdateTakeProfits();
                Save();
            }
        }

        public bool SendTP3
        {
            get
            {
                return anc;
            }

            set
            {
                anc = value;
                OnPropertyChanged("SendTP3");
                UpdateTakeProfits();
                Save();
            }
        }

        /// <summary>
        /// Held as text and saved as typed; nothing here checks that it is numeric, and it may be
        /// null.
        /// </summary>
        public string? Slippage
        {
            get
            {
                return @and;
            }

            set
            {
                @and = value;
                OnPropertyChanged("Slippage");
                Save();
            }
        }

        public string SmartEntry
        {
            get => smartEntry;
            set
            {
                smartEntry = value;
                OnPropertyChanged("SmartEntry");
                Save();
            }
        }

        /// <summary>
        /// This flag and SmartEntryInPips are set independently, so both or neither may be true at
        /// once.
        /// </summary>
        public bool SmartEntryInPercentage
        {
            get
            {
                return ane;
            }

            set
            {
                ane = value;
                OnPropertyChanged("SmartEntryInPercentage");
                Save();
            }
        }

        public bool SmartEntryInPips
        {
            get
            {
                return anf;
            }

            set
            {
                anf = value;
                OnPropertyChanged("SmartEntryInPips");
                Save();
            }
        }

        /// <summary>
        /// Like the other Smart values, stored as the raw string from the screen without parsing.
        /// </summary>
        public string SmartSLValue
        {
            get => anj;
            set
            {
                anj = value;
                OnPropertyChanged("SmartSLValue");
                Save();
            }
        }

        public string SmartPips
        {
            get => anh;
            set
            {
                anh = value;
                OnPropertyChanged("SmartPips");
                Save();
            }
        }

        public string SmartLaunchPercentage
        {
            get
            {
                return ang;
            }

            set
            {
                ang = value;
                OnPropertyChanged("SmartLaunchPercentage");
                Save();
            }
        }

        public string SmartTrailingStop
        {
            get
            {
                return ank;
            }

            set
            {
                ank = value;
                OnPropertyChanged("SmartTrailingStop");
                Save();
            }
        }

        public string SmartShift
        {
            get
            {
                return ani;
            }

            set
            {
                ani = value;
                OnPropertyChanged("SmartShift");
                Save();
            }
        }
    }
}
