using System;
using System.ComponentModel;
using WellaVo.Model.Interface;
using WellaVo.Managers;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// No setter checks whether the value changed, so assigning the same value still raises
        /// PropertyChanged and runs SaveCurrentSettings(). Here the event fires before SaveCurrentSettings(), so handlers read the
        /// new value before SaveCurrentSettings() acts on it.
        /// </summary>
        public bool UseSmartNotification { get => flag57; set { flag57 = value; OnPropertyChanged("UxHUySAJWWUQjjHMqxhDaNNvjGDLxisG"[30..]); SaveCurrentSettings(); } }
        public bool IntelliSpread { get => flag58; set { flag58 = value; OnPropertyChanged("lgaaAwZQHRqbCEDpWxXtVxCfGYIrwBmW"[30..]); SaveCurrentSettings(); } }
        /// <summary>
        /// Here SaveCurrentSettings() runs before the event, so handlers see its effects as well as the new value.
        /// Setters that swap this order notify first.
        /// </summary>
        public bool DynamicBreakeven { get => flag59; set { flag59 = value; SaveCurrentSettings(); OnPropertyChanged("cyLHJpDVbojplGbIiDOJAFoWABBgSDyU"[30..]); } }
        public bool UseSmartPartialSmartEntry { get => flag60; set { flag60 = value; SaveCurrentSettings(); OnPropertyChanged("txQLNrhWRUMwyOgHmIMkRKSYNeDIPJHi"[30..]); } }
        public bool UseSmartPartialSmartPips { get => flag61; set { flag61 = value; OnPropertyChanged("NfMHIPhZCMcRNKsBiMJtlQCVrMSkMUmf"[30..]); SaveCurrentSettings(); } }
        public bool UseSmartPartialSmartSecure { get => flag62; set { flag62 = value; SaveCurrentSettings(); OnPropertyChanged("HLqYJULrsWJUhMgFkHxujAqCOaDaxwND"[30..]); } }
        public bool UseSmartPendingOrders { get => flag63; set { flag63 = value; SaveCurrentSettings(); OnPropertyChanged("MlBGUbeItRAVCYCGoUMfBikZlnvipeCo"[30..]); } }
        public bool UseSmartPips { get => flag64; set { flag64 = value; OnPropertyChanged("ecIHQHmDoUobaIhNvKVMeedlKfUhNeGJ"[30..]); SaveCurrentSettings(); } }
        public bool UseSmartRiskyTrade { get => flag65; set { flag65 = value; SaveCurrentSettings(); OnPropertyChanged("phKmapoBVKMheTwSjBCfhKxRgzwlPryE"[30..]); } }
        public bool UseSmartSecure { get => flag66; set { flag66 = value; SaveCurrentSettings(); OnPropertyChanged("oxEqMENCWpLLpFrFeGwMthybDdzbMBIa"[30..]); } }
        public bool UseSmartShift { get => flag67; set { flag67 = value; SaveCurrentSettings(); OnPropertyChanged("DBTaANYTFnANhFcngRzqtcYnfeSpFMGe"[30..]); } }
        public bool UseSmartSL { get => flag68; set { flag68 = value; SaveCurrentSettings(); OnPropertyChanged("KDLWHHqxryyCgJBbkCzbWbImeuklSrxR"[30..]); } }
        public bool SkipValidation { get => flag69; set { flag69 = value; SaveCurrentSettings(); OnPropertyChanged("oqVxZsPyEsOrcAEKMcwNBvDNVEaxpGaJ"[30..]); } }
        public bool UseSmartTpMultiple { get => flag70; set { flag70 = value; SaveCurrentSettings(); OnPropertyChanged("hKHANYkXCwkMWmFGUQhqloojDMDFHNSg"[30..]); } }
        public bool UseSmartTpUnique { get => flag71; set { flag71 = value; OnPropertyChanged("DijGtmmPwTKEPXnjJjopbaICICsLObZi"[30..]); SaveCurrentSettings(); } }
    }
}
