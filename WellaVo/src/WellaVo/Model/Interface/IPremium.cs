/*
 * Declares the read-write switches of the partial interface IPremium, whose other part adds
 * LoadPremium, so any implementer must supply the members of both parts.
 */
using System.ComponentModel;

namespace WellaVo.Model.Interface {
    /// <summary>
    /// Every member is a read-write bool switch. Because the interface extends
    /// INotifyPropertyChanged, bindings can observe changes to these switches through the interface
    /// alone.
    /// </summary>
    public partial interface IPremium : INotifyPropertyChanged {
        /// <summary>
        /// These declare accessors only, with no storage, so each implementer keeps its own values
        /// and must raise PropertyChanged in each setter for bindings to see a change. Interface
        /// members are public by default, and writing the modifier out needs C# 8 or later.
        /// </summary>
        public bool UseSmartPartialSmartEntry { get; set; }
        public bool UseSmartPartialSmartPips { get; set; }
        public bool UseSmartPartialSmartSecure { get; set; }
        public bool UseSmartSL { get; set; }
        public bool UseWhenTpIsHit { get; set; }
        public bool UseMaxSLSize { get; set; }
        public bool UseMediumAfter { get; set; }
        public bool UseMediumBefore { get; set; }
        public bool UseMediumBeforeStopper { get; set; }
        public bool UseMediumImpact { get; set; }
        public bool UseMinSLSize { get; set; }
        public bool UseOneClickingMode { get; set; }
        public bool UseOverrideSLPips { get; set; }
        public bool UseOverrideTPPips { get; set; }
        public bool UsePartialClosure { get; set; }
        public bool UseRiskOnEachPair { get; set; }
        public bool UseSmartBreakeven { get; set; }
        public bool UseSmartClose { get; set; }
        public bool UseSmartCloseHalf { get; set; }
        public bool UseSmartEntry { get; set; }
        public bool UseSmartLaunch { get; set; }
    }
}
