/*
 * Exposes the settings view model's boolean feature switches; each setter stores its backing
 * field, raises a property-change notification for it and persists through SaveCurrentSettings.
 * Some switches cascade: turning medium impact off clears the three medium-timing switches, and
 * turning partial closure on clears five competing switches. The shared isInitialized flag gates
 * side effects, so the trade stopper update and the one-click terms prompt only run once it is
 * set, while partial closure holds it false during its own cascade. Enabling per-pair risk also
 * moves the main risk mode to EachPair.
 */
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using System;
using System.ComponentModel;

namespace WellaVo.ViewModel {
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium {
        /// <summary>
        /// No setter here compares against the old value, so assigning the same value again still
        /// raises a notification and saves again.
        /// </summary>
        public bool UseMaxSLSize {
            get {
                return useMaxSLSize;
            }
            set {
                useMaxSLSize = value;
                OnPropertyChanged(nameof(UseMaxSLSize));
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Also cleared through its own setter when UseMediumImpact is turned off.
        /// </summary>
        public bool UseMediumAfter {
            get {
                return useMediumAfter;
            }
            set {
                useMediumAfter = value;
                OnPropertyChanged(nameof(UseMediumAfter));
                SaveCurrentSettings();
            }
        }

        public bool UseMediumBefore {
            get {
                return useMediumBefore;
            }
            set {
                useMediumBefore = value;
                OnPropertyChanged(nameof(UseMediumBefore));
                SaveCurrentSettings();
            }
        }

        public bool UseMediumBeforeStopper {
            get {
                return useMediumBeforeStopper;
            }
            set {
                useMediumBeforeStopper = value;
                // The stopper is applied only while isInitialized is set. Otherwise only the flag is stored.
                if (isInitialized) {
                    UpdateTradeStopperVisibility();
                }
                OnPropertyChanged(nameof(UseMediumBeforeStopper));
                SaveCurrentSettings();
            }
        }

        public bool UseMediumImpact {
            get {
                return useMediumImpact;
            }
            set {
                useMediumImpact = value;
                // Only turning off cascades; each child goes through its own setter, so each
                // notifies and saves before UseMediumImpact's own notification fires, and clearing
                // the stopper refreshes its visibility when isInitialized is set.
                if (!value) {
                    UseMediumBefore = false;
                    UseMediumBeforeStopper = false;
                    UseMediumAfter = false;
                }
                OnPropertyChanged(nameof(UseMediumImpact));
                SaveCurrentSettings();
            }
        }

        public bool UseMinSLSize {
            get {
                return useMinSLSize;
            }
            set {
                useMinSLSize = value;
                OnPropertyChanged(nameof(UseMinSLSize));
                SaveCurrentSettings();
            }
        }

        public bool UseOneClickingMode {
            get {
                return useOneClickingMode;
            }
            set {
                useOneClickingMode = value;
                OnPropertyChanged(nameof(UseOneClickingMode));
                // The notification is raised before any prompt, so bound views already see true
                // even if the terms are then declined.
                if (value) {
                    // No prompt appears while the settings load (isInitialized clear), or once the terms have
                    // been both asked and accepted.
                    if (isInitialized) {
                        // Both flags are checked, so a user who declined (Asked true, Accepted
                        // false) is prompted again on every later attempt to enable.
                        if (!SettingsManager.Options.EULAOneClickingMode.Accepted || !SettingsManager.Options.EULAOneClickingMode.Asked) {
                            if (!UIManager.ShowOneClickingModeEULA()) {
                                SettingsManager.Options.EULAOneClickingMode.Accepted = false;
                                // This reentrant call with false stores false, notifies and saves;
                                // the outer call then returns without its own trailing save.
                                UseOneClickingMode = false;
                                SettingsManager.Options.EULAOneClickingMode.Asked = true;
                                SettingsManager.SaveSettings();
                                return;
                            } else {
                                // On acceptance both flags become true, so later enables skip the
                                // prompt for as long as they stay true.
                                SettingsManager.Options.EULAOneClickingMode.Accepted = true;
                                SettingsManager.Options.EULAOneClickingMode.Asked = true;
                                SettingsManager.SaveSettings();
                            }
                        }
                    }
                }
                SaveCurrentSettings();
            }
        }

        public bool UseOverrideSLPips {
            get {
                return useOverrideSLPips;
            }
            set {
                useOverrideSLPips = value;
                OnPropertyChanged(nameof(UseOverrideSLPips));
                SaveCurrentSettings();
                SaveCurrentSettings();
            }
        }

        public bool UseOverrideTPPips {
            get {
                return useOverrideTPPips;
            }
            set {
                useOverrideTPPips = value;
                OnPropertyChanged(nameof(UseOverrideTPPips));
                SaveCurrentSettings();
                SaveCurrentSettings();
            }
        }

        public bool UsePartialClosure {
            get {
                return usePartialClosure;
            }
            set {
                // Only enabling cascades; turning partial closure off changes no other switch.
                usePartialClosure = value;
                OnPropertyChanged(nameof(UsePartialClosure));
                if (value) {
                    // isInitialized is held false while the five dependent switches are cleared, so their
                    // setters all run with it false. It is set back only if it was set before.
                    var wasInitialized = isInitialized;
                    isInitialized = false;
                    UseWhenTpIsHit = false;
                    UseSmartPartialSmartSecure = false;
                    UseSmartPartialSmartEntry = false;
                    UseSmartPartialSmartPips = false;
                    UseSmartSL = false;
                    if (wasInitialized) {
                        isInitialized = true;
                    }
                    // Saves after the cascade with isInitialized already restored, then returns so
                    // the trailing save below is skipped.
                    SaveCurrentSettings();
                    return;
                }
                SaveCurrentSettings();
            }
        }

        public bool UseRiskOnEachPair {
            get {
                return useRiskOnEachPair;
            }
            set {
                useRiskOnEachPair = value;
                // Enabling per-pair risk sets mainTradeRisk to EachPair. Disabling leaves mainTradeRisk unchanged.
                if (value) {
                    // Assigns the field rather than going through a property, so no change
                    // notification for the risk mode is raised here.
                    mainTradeRisk = MainTradeRisk.EachPair;
                }
                OnPropertyChanged(nameof(UseRiskOnEachPair));
                SaveCurrentSettings();
            }
        }

        public bool UseSmartBreakeven {
            get {
                return useSmartBreakeven;
            }
            set {
                useSmartBreakeven = value;
                OnPropertyChanged(nameof(UseSmartBreakeven));
                SaveCurrentSettings();
            }
        }

        public bool UseSmartClose {
            get {
                return useSmartClose;
            }
            set {
                useSmartClose = value;
                OnPropertyChanged(nameof(UseSmartClose));
                SaveCurrentSettings();
            }
        }

        public bool UseSmartLaunch {
            get {
                return useSmartLaunch;
            }
            set {
                useSmartLaunch = value;
                OnPropertyChanged(nameof(UseSmartLaunch));
                SaveCurrentSettings();
            }
        }

        public bool UseSmartCloseHalf {
            get {
                return useSmartCloseHalf;
            }
            set {
                useSmartCloseHalf = value;
                OnPropertyChanged(nameof(UseSmartCloseHalf));
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Like the other Smart switches in this file, enabling this one changes nothing else; only
        /// UsePartialClosure's setter clears UseSmartPartialSmartEntry.
        /// </summary>
        public bool UseSmartEntry {
            get {
                return useSmartEntry;
            }
            set {
                useSmartEntry = value;
                OnPropertyChanged(nameof(UseSmartEntry));
                SaveCurrentSettings();
            }
        }
    }
}
