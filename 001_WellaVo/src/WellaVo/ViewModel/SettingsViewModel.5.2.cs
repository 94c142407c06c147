using WellaVo.Command;
using WellaVo.Logger;
using WellaVo.Managers;
using WellaVo.Model.Enum;
using WellaVo.Model.Interface;
using WellaVo.Model.Record;
using WellaVo.Resources.Localization;
using WellaVo.Settings;
using MetatraderApi;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using static WellaVo.Managers.UIManager;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {

        /// <summary>
        /// Every editable setter follows the same order: store, notify, then hv() to mark settings
        /// as changed.
        /// </summary>
        public string LowAfterMin { get => aly;
            set {
                aly = value;
                OnPropertyChanged(nameof(LowAfterMin));
                hv();
            }
        }

        public string LowBeforeMin
        {
            get => alz;
            set { alz = value; OnPropertyChanged(nameof(LowBeforeMin)); hv(); }
        }
        public string LowBeforeMinStopper
        {
            get => ama;
            set { ama = value; OnPropertyChanged(nameof(LowBeforeMinStopper)); hv(); }
        }

        /// <summary>
        /// No change notification: replacing the whole collection is not seen by bindings; only
        /// item changes inside it are reported.
        /// </summary>
        public ObservableCollection<string> MartingaleMultiplierList
        {
            get => aqf;
            set => aqf = value;
        }

        public string MaximalTradeCount
        {
            get => amc;
            set { amc = value; OnPropertyChanged(nameof(MaximalTradeCount)); hv(); }
        }

        public ObservableCollection<string> MaxMartingaleEntriesList
        {
            get => aqg;
            set => aqg = value;
        }

        public string MaxSLSize { 
            get => amd;
            set { amd = value; OnPropertyChanged(nameof(MaxSLSize)); hv(); }
        }

        public string MediumAfterMin
        {
            get => ame;
            set
            {
                ame = value;
                OnPropertyChanged(nameof(MediumAfterMin));
                hv();
            }
        }

        public string MediumBeforeMin
        {
            get => amf;
            set { amf = value; OnPropertyChanged(nameof(MediumBeforeMin)); hv(); }
        }
        public string MediumBeforeMinStopper
        {
            get => amg;
            set { amg = value; OnPropertyChanged(nameof(MediumBeforeMinStopper)); hv(); }
        }


        /// <summary>
        /// Unlike the other flags, this marks settings as changed too, since it goes through hv().
        /// </summary>
        public bool MetatraderDisconnecting
        {
            get => amh;
            set {
                amh = value;
                OnPropertyChanged(nameof(MetatraderDisconnecting));
                hv();
            }
        }

        /// <summary>
        /// Read live from MetaTraderManager on each get; no change notification is raised here, so
        /// bindings refresh only when a notification for this name is raised elsewhere.
        /// </summary>
        public bool MetatraderIsConnected => MetaTraderManager.IsConnected;

        /// <summary>
        /// Legacy options show only when enabled in the saved options and the terminal is not
        /// connected; connecting hides them.
        /// </summary>
        public bool ShowLegacy => SettingsManager.Options.LegacyEnabled && (!MetatraderIsConnected);

        public string MinSLSize {
            get => ami; 
            set { ami = value; OnPropertyChanged(nameof(MinSLSize)); hv(); }
        }

        public bool NotInsertComment
        {
            get => amj;
            set { 
                amj = value; 
                OnPropertyChanged(nameof(NotInsertComment)); 
                hv();
            }
        }

        /// <summary>
        /// Read-only here; its backing field is set elsewhere without a notification in this
        /// setter.
        /// </summary>
        public bool OverridePrice => amk;

        public string OverrideSLPipsValue {
            get => aml; 
            // aqy() runs before hv() so any derived state from the override values is updated
            // before the change is marked.
            set { aml = value; OnPropertyChanged(nameof(OverrideSLPipsValue)); aqy(); hv(); }
        }
        public string OverrideTPPipsValue
        {
            get => amm;
            set
            {
                amm = value; OnPropertyChanged(nameof(OverrideTPPipsValue)); aqy(); hv();
            }
        }

        /// <summary>
        /// Created lazily once and reused, so every binding shares the same command instance.
        /// </summary>
        public ICommand PairSettingsCommand => pairSettingsCommand ??= new CommandHandler(ShowEditPairWindowModal);
    }
}
