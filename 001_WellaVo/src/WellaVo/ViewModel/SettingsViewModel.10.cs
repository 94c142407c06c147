using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using System;
using System.ComponentModel;

namespace WellaVo.ViewModel {
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium {
        /// <summary>
        /// Like the other plain switches here, every assignment raises a change and saves, even
        /// when the value is the same as before.
        /// </summary>
        public bool UseMaxSLSize {
            get {
                return akl;
            }
            set {
                akl = value;
                OnPropertyChanged(nameof(UseMaxSLSize));
                SaveSettings();
            }
        }

        public bool UseMediumAfter {
            get {
                return akm;
            }
            set {
                akm = value;
                OnPropertyChanged(nameof(UseMediumAfter));
                SaveSettings();
            }
        }

        public bool UseMediumBefore {
            get {
                return akn;
            }
            set {
                akn = value;
                OnPropertyChanged(nameof(UseMediumBefore));
                SaveSettings();
            }
        }

        public bool UseMediumBeforeStopper {
            get {
                return ako;
            }
            set {
                ako = value;
                // The stopper is applied only while afk is set. Otherwise only the flag is stored.
                if (afk) {
                    ApplyMediumBeforeStopper();
                }
                OnPropertyChanged(nameof(UseMediumBeforeStopper));
                SaveSettings();
            }
        }

        public bool UseMediumImpact {
            get {
                return akp;
            }
            set {
                akp = value;
                // Turning medium impact off first clears its three dependent switches. Each of
                // those setters saves on its own, so one change can write settings several times.
                if (!value) {
                    UseMediumBefore = false;
                    UseMediumBeforeStopper = false;
                    UseMediumAfter = false;
                }
                OnPropertyChanged(nameof(UseMediumImpact));
                SaveSettings();
            }
        }

        public bool UseMinSLSize {
            get {
                return akq;
            }
            set {
                akq = value;
                OnPropertyChanged(nameof(UseMinSLSize));
                SaveSettings();
            }
        }

        public bool UseOneClickingMode {
            get {
                return akr;
            }
            set {
                akr = value;
                OnPropertyChanged(nameof(UseOneClickingMode));
                // The change is raised before the terms prompt, so a refusal shows on screen as on
                // and then off.
                if (value) {
                    // No prompt appears while afk is set, or once the terms have been both asked
                    // and accepted.
                    if (!afk) {
                        if (!SettingsManager.Options.EULAOneClickingMode.Accepted || !SettingsManager.Options.EULAOneClickingMode.Asked) {
                            if (!UIManager.ShowOneClickingModeEULA()) {
                                SettingsManager.Options.EULAOneClickingMode.Accepted = false;
                                // Re-entering the setter with false raises the change and saves
                                // the switch. The return below then skips the outer save, which
                                // has already run.
                                UseOneClickingMode = false;
                                SettingsManager.Options.EULAOneClickingMode.Asked = true;
                                SettingsManager.SaveSettings();
                                return;
                            } else {
                                // Recording both flags stops later enabling from prompting again.
                                SettingsManager.Options.EULAOneClickingMode.Accepted = true;
                                SettingsManager.Options.EULAOneClickingMode.Asked = true;
                                SettingsManager.SaveSettings();
                            }
                        }
                    }
                }
                SaveSettings();
            }
        }

        public bool UseOverrideSLPips {
            get {
                return aks;
            }
            set {
                aks = value;
                OnPropertyChanged(nameof(UseOverrideSLPips));
                // Overrides are reapplied on both enabling and disabling, after the change is
                // raised.
                ApplyOverridePips();
                SaveSettings();
            }
        }

        public bool UseOverrideTPPips {
            get {
                return akt;
            }
            set {
                akt = value;
                OnPropertyChanged(nameof(UseOverrideTPPips));
                ApplyOverridePips();
                SaveSettings();
            }
        }

        public bool UsePartialClosure {
            get {
                return aku;
            }
            set {
                aku = value;
                OnPropertyChanged(nameof(UsePartialClosure));
                if (value) {
                    // afk is held false while the five dependent switches are cleared, so their
                    // setters all run with it false. It is set back only if it was set before.
                    var temp = afk;
                    afk = false;
                    UseWhenTpIsHit = false;
                    UseSmartPartialSmartSecure = false;
                    UseSmartPartialSmartEntry = false;
                    UseSmartPartialSmartPips = false;
                    UseSmartSL = false;
                    if (temp) {
                        afk = true;
                    }
                    // Enabling saves once here and returns, so the save below runs only when
                    // disabling.
                    SaveSettings();
                    return;
                }
                SaveSettings();
            }
        }

        public bool UseRiskOnEachPair {
            get {
                return akv;
            }
            set {
                akv = value;
                // Enabling per-pair risk resets ahq to None. Disabling leaves ahq unchanged.
                if (value) {
                    ahq = MainTradeRisk.None;
                }
                OnPropertyChanged(nameof(UseRiskOnEachPair));
                SaveSettings();
            }
        }

        public bool UseSmartBreakeven {
            get {
                return akw;
            }
            set {
                akw = value;
                OnPropertyChanged(nameof(UseSmartBreakeven));
                SaveSettings();
            }
        }

        public bool UseSmartClose {
            get {
                return akx;
            }
            set {
                akx = value;
                OnPropertyChanged(nameof(UseSmartClose));
                SaveSettings();
            }
        }

        public bool UseSmartLaunch {
            get {
                return ala;
            }
            set {
                ala = value;
                OnPropertyChanged(nameof(UseSmartLaunch));
                SaveSettings();
            }
        }

        public bool UseSmartCloseHalf {
            get {
                return aky;
            }
            set {
                aky = value;
                OnPropertyChanged(nameof(UseSmartCloseHalf));
                SaveSettings();
            }
        }

        public bool UseSmartEntry {
            get {
                return akz;
            }
            set {
                akz = value;
                OnPropertyChanged(nameof(UseSmartEntry));
                SaveSettings();
            }
        }
    }
}
