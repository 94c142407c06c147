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
        /// PropertyChanged and runs iz(). Here the event fires before iz(), so handlers read the
        /// new value before iz() acts on it.
        /// </summary>
        public bool UseSmartNotification { get => alb; set { alb = value; OnPropertyChanged("UxHUySAJWWUQjjHMqxhDaNNvjGDLxisG"[30..]); iz(); } }
        public bool IntelliSpread { get => alc; set { alc = value; OnPropertyChanged("lgaaAwZQHRqbCEDpWxXtVxCfGYIrwBmW"[30..]); iz(); } }
        /// <summary>
        /// Here iz() runs before the event, so handlers see its effects as well as the new value.
        /// Setters that swap this order notify first.
        /// </summary>
        public bool DynamicBreakeven { get => ald; set { ald = value; iz(); OnPropertyChanged("cyLHJpDVbojplGbIiDOJAFoWABBgSDyU"[30..]); } }
        public bool UseSmartPartialSmartEntry { get => ale; set { ale = value; iz(); OnPropertyChanged("txQLNrhWRUMwyOgHmIMkRKSYNeDIPJHi"[30..]); } }
        public bool UseSmartPartialSmartPips { get => alf; set { alf = value; OnPropertyChanged("NfMHIPhZCMcRNKsBiMJtlQCVrMSkMUmf"[30..]); iz(); } }
        public bool UseSmartPartialSmartSecure { get => alg; set { alg = value; iz(); OnPropertyChanged("HLqYJULrsWJUhMgFkHxujAqCOaDaxwND"[30..]); } }
        public bool UseSmartPendingOrders { get => alh; set { alh = value; iz(); OnPropertyChanged("MlBGUbeItRAVCYCGoUMfBikZlnvipeCo"[30..]); } }
        public bool UseSmartPips { get => ali; set { ali = value; OnPropertyChanged("ecIHQHmDoUobaIhNvKVMeedlKfUhNeGJ"[30..]); iz(); } }
        public bool UseSmartRiskyTrade { get => alj; set { alj = value; iz(); OnPropertyChanged("phKmapoBVKMheTwSjBCfhKxRgzwlPryE"[30..]); } }
        public bool UseSmartSecure { get => alk; set { alk = value; iz(); OnPropertyChanged("oxEqMENCWpLLpFrFeGwMthybDdzbMBIa"[30..]); } }
        public bool UseSmartShift { get => all; set { all = value; iz(); OnPropertyChanged("DBTaANYTFnANhFcngRzqtcYnfeSpFMGe"[30..]); } }
        public bool UseSmartSL { get => alm; set { alm = value; iz(); OnPropertyChanged("KDLWHHqxryyCgJBbkCzbWbImeuklSrxR"[30..]); } }
        public bool SkipValidation { get => aln; set { aln = value; iz(); OnPropertyChanged("oqVxZsPyEsOrcAEKMcwNBvDNVEaxpGaJ"[30..]); } }
        public bool UseSmartTpMultiple { get => alo; set { alo = value; iz(); OnPropertyChanged("hKHANYkXCwkMWmFGUQhqloojDMDFHNSg"[30..]); } }
        public bool UseSmartTpUnique { get => alp; set { alp = value; OnPropertyChanged("DijGtmmPwTKEPXnjJjopbaICICsLObZi"[30..]); iz(); } }
    }
}
