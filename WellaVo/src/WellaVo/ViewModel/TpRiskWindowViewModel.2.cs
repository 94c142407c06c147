/*
 * Backs a dialog that edits three take-profit risk values, as lots or as a percentage, for one of
 * two targets: a per-channel override passed to the constructor, or the global options in
 * SettingsManager.Options. The constructor fills six string properties from the chosen source.
 * Save parses and checks the strings for the active mode. In override mode it only validates and
 * raises OnCloseWindows, and GetChannelTpRiskModel rebuilds a model from the same strings. In
 * settings mode Save writes the values into the options, persists them and then raises the close
 * event.
 */
using System;
using System.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Command;
using Bot.Resources;
using WellaVo.Model.Enums;

namespace WellaVo.ViewModel
{
    public class TpRiskWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Used only to show error messages, with this view model as the dialog context; each error
        /// path returns right after starting the message.
        /// </summary>
        readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Raised only at the end of a Save whose checks all passed; the null-conditional call
        /// makes having no subscriber harmless.
        /// </summary>
        public event Action OnCloseWindows;

        /// <summary>
        /// Set only in the constructor, when a channel model is passed; it fixes which branch Save
        /// and GetChannelTpRiskModel take for the life of this instance.
        /// </summary>
        readonly bool _isOverrideChannelModel;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        /// <summary>
        /// Values are kept as text so the bound view can hold empty or half-typed input; they are
        /// parsed only in Save and GetChannelTpRiskModel, and an empty string stands for a zero in
        /// the source.
        /// </summary>
        string riskLotsTP1 = default;
        string riskLotsTP2 = default;
        string riskLotsTP3 = default;

        string riskPercentageTP1 = default;
        string riskPercentageTP2 = default;
        string riskPercentageTP3 = default;

        ICommand saveCommand = default;

        /// <summary>
        /// The two mode flags are independent booleans; the constructor sets at most one of them
        /// true, but a bound view could set both or neither, and the methods below handle each
        /// combination differently.
        /// </summary>
        bool useRiskLots = default;

        bool useRiskPercentage = default;

        public string RiskLotsTP1 { get => riskLotsTP1; set { riskLotsTP1 = value; OnPropertyChanged(); } }
        public string RiskLotsTP2 { get => riskLotsTP2; set { riskLotsTP2 = value; OnPropertyChanged(); } }
        public string RiskLotsTP3 { get => riskLotsTP3; set { riskLotsTP3 = value; OnPropertyChanged(); } }

        public string RiskPercentageTP1 { get => riskPercentageTP1; set { riskPercentageTP1 = value; OnPropertyChanged(); } }
        public string RiskPercentageTP2 { get => riskPercentageTP2; set { riskPercentageTP2 = value; OnPropertyChanged(); } }
        public string RiskPercentageTP3 { get => riskPercentageTP3; set { riskPercentageTP3 = value; OnPropertyChanged(); } }

        /// <summary>
        /// Created on first access and cached in the field, so every later read returns the same
        /// command instance.
        /// </summary>
        public ICommand SaveCommand => saveCommand ?? (saveCommand = new CommandHandler(Save));

        public bool UseRiskLots { get => useRiskLots; set { useRiskLots = value; OnPropertyChanged(); } }
        public bool UseRiskPercentage { get => useRiskPercentage; set { useRiskPercentage = value; OnPropertyChanged(); } }

        #endregion

        #region Constructor

        /// <summary>
        /// With no channel model the dialog edits the global options instead.
        /// </summary>
        public TpRiskWindowViewModel(IDialogCoordinator dialogCoordinator, ChannelsTpRiskModel? channelRisk = null)
        {
            _dialogCoordinator = dialogCoordinator;

            if (channelRisk != default)//Is override manual TP trade risk not default in settings
            {
                _isOverrideChannelModel = true;

                //Check for Not valid then set empty
                RiskLotsTP1 = (channelRisk.RiskLotsTP1 == default) ? string.Empty : channelRisk.RiskLotsTP1.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Invariant culture keeps the decimal point fixed, so 0.5 shows as "0.5" on any
                // machine, while a stored 0 shows as an empty box.
                RiskLotsTP2 = (channelRisk.RiskLotsTP2 == default) ? string.Empty : channelRisk.RiskLotsTP2.ToString(System.Globalization.CultureInfo.InvariantCulture);
                RiskLotsTP3 = (channelRisk.RiskLotsTP3 == default) ? string.Empty : channelRisk.RiskLotsTP3.ToString(System.Globalization.CultureInfo.InvariantCulture);

                RiskPercentageTP1 = (channelRisk.RiskPercentageTP1 == default) ? string.Empty : channelRisk.RiskPercentageTP1.ToString(System.Globalization.CultureInfo.InvariantCulture);
                RiskPercentageTP2 = (channelRisk.RiskPercentageTP2 == default) ? string.Empty : channelRisk.RiskPercentageTP2.ToString(System.Globalization.CultureInfo.InvariantCulture);
                RiskPercentageTP3 = (channelRisk.RiskPercentageTP3 == default) ? string.Empty : channelRisk.RiskPercentageTP3.ToString(System.Globalization.CultureInfo.InvariantCulture);

                // If the stored type is neither Fixedlot nor Percentage, both flags end up false,
                // and Save then skips all validation.
                UseRiskLots = channelRisk.TradeRiskType == TPTradeRisk.Fixedlot;

                UseRiskPercentage = channelRisk.TradeRiskType == TPTradeRisk.Percentage;

                // Returning here keeps the global options below from overwriting the channel
                // values just loaded.
                return;
            }

            // Same formatting rule as the override branch, read from the global options.
            RiskLotsTP1 = (SettingsManager.Options.RiskLotsTP1 == default) ? string.Empty : SettingsManager.Options.RiskLotsTP1.ToString(System.Globalization.CultureInfo.InvariantCulture);
            RiskLotsTP2 = (SettingsManager.Options.RiskLotsTP2 == default) ? string.Empty : SettingsManager.Options.RiskLotsTP2.ToString(System.Globalization.CultureInfo.InvariantCulture);
            RiskLotsTP3 = (SettingsManager.Options.RiskLotsTP3 == default) ? string.Empty : SettingsManager.Options.RiskLotsTP3.ToString(System.Globalization.CultureInfo.InvariantCulture);

            RiskPercentageTP1 = (SettingsManager.Options.RiskPercentageTP1 == default) ? string.Empty : SettingsManager.Options.RiskPercentageTP1.ToString(System.Globalization.CultureInfo.InvariantCulture);
            RiskPercentageTP2 = (SettingsManager.Options.RiskPercentageTP2 == default) ? string.Empty : SettingsManager.Options.RiskPercentageTP2.ToString(System.Globalization.CultureInfo.InvariantCulture);
            RiskPercentageTP3 = (SettingsManager.Options.RiskPercentageTP3 == default) ? string.Empty : SettingsManager.Options.RiskPercentageTP3.ToString(System.Globalization.CultureInfo.InvariantCulture);

            UseRiskLots = SettingsManager.Options.TradeRiskTP == TPTradeRisk.Fixedlot;

            UseRiskPercentage = SettingsManager.Options.TradeRiskTP == TPTradeRisk.Percentage;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null in four cases: not in override mode, neither flag set, or any of the three
        /// strings for the active mode failing to parse. Only parsing is checked here; the non-zero
        /// rule lives in Save.
        /// </summary>
        public ChannelsTpRiskModel? GetChannelTpRiskModel()
        {
            //Disabled
            if (_isOverrideChannelModel == false)
            {
                return default;
            }

            //Percentage
            if (UseRiskPercentage)
            {
                // The && chain stops at the first failed parse; with NumberStyles.Float and
                // invariant culture, "1.5" gives 1.5, while "1,5" or an empty string fails and
                // yields null.
                if (!(double.TryParse(RiskPercentageTP1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp1P)
                && double.TryParse(RiskPercentageTP2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp2P)
                && double.TryParse(RiskPercentageTP3, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp3P)))
                {
                    return default;
                }

                // Percentage is tested first, so when both flags are true the result is a
                // Percentage model.
                return new ChannelsTpRiskModel(TPTradeRisk.Percentage, riskTp1P, riskTp2P, riskTp3P);
            }

            //Lots
            if (UseRiskLots)
            {
                if (!(double.TryParse(RiskLotsTP1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp1L)
                && double.TryParse(RiskLotsTP2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp2L)
                && double.TryParse(RiskLotsTP3, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp3L)))
                {
                    return default;
                }

                return new ChannelsTpRiskModel(TPTradeRisk.Fixedlot, riskTp1L, riskTp2L, riskTp3L);
            }

            return default;
        }

        /// <summary>
        /// The compiler fills propertyName from the calling property through CallerMemberName, so
        /// each setter raises the event with its own name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Both branches run the same checks. Any failure shows an error message and returns
        /// without closing the window. In settings mode, values are written into the options only
        /// after their own checks pass.
        /// </summary>
        void Save()
        {
            if (_isOverrideChannelModel)
            {
                //Check For valid info
                if (UseRiskPercentage)
                {
                    if (!(double.TryParse(RiskPercentageTP1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp1P)
                   && double.TryParse(RiskPercentageTP2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp2P)
                   && double.TryParse(RiskPercentageTP3, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp3P)))
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblErrorTheLotsAreInInvalidFormat);
                        return;
                    }

                    //Check that no risk is zero
                    if (Math.Abs(riskTp1P) <= 0 || Math.Abs(riskTp2P) <= 0 || Math.Abs(riskTp3P) <= 0)
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                        return;
                    }
                }

                // Runs even after the percentage block succeeded, so with both flags true both
                // sets of strings must be valid before the window closes.
                if (UseRiskLots)
                {
                    if (!(double.TryParse(RiskLotsTP1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp1L)
                   && double.TryParse(RiskLotsTP2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp2L)
                   && double.TryParse(RiskLotsTP3, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp3L)))
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblErrorTheLotsAreInInvalidFormat);
                        return;
                    }

                    //Check that no risk is zero
                    if (Math.Abs(riskTp1L) <= 0 || Math.Abs(riskTp2L) <= 0 || Math.Abs(riskTp3L) <= 0)
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                        return;
                    }
                }

                // In override mode nothing is written to the settings; the entered values stay in
                // this view model's properties.
                OnCloseWindows?.Invoke();
                return;
            }
            else
            {
                // When neither flag is set, both blocks are skipped and the unchanged options are
                // persisted below.
                if (UseRiskPercentage)
                {
                    if (!(double.TryParse(RiskPercentageTP1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp1P)
                   && double.TryParse(RiskPercentageTP2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp2P)
                   && double.TryParse(RiskPercentageTP3, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp3P)))
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblErrorTheLotsAreInInvalidFormat);
                        return;
                    }

                    //Check that no risk is zero
                    if (Math.Abs(riskTp1P) <= 0 || Math.Abs(riskTp2P) <= 0 || Math.Abs(riskTp3P) <= 0)
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                        return;
                    }

                    // Reached only after all three values parsed and none was zero, so an invalid
                    // entry leaves the risk type as it was.
                    SettingsManager.Options.TradeRiskTP = TPTradeRisk.Percentage;
                    SettingsManager.Options.RiskPercentageTP1 = riskTp1P;
                    SettingsManager.Options.RiskPercentageTP2 = riskTp2P;
                    SettingsManager.Options.RiskPercentageTP3 = riskTp3P;
                }

                // With both flags true, the percentage values are already in the in-memory options
                // when this block runs. A lots failure then returns before SaveSettings, so those
                // values stay in memory but are not persisted.
                if (UseRiskLots)
                {
                    if (!(double.TryParse(RiskLotsTP1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp1L)
                   && double.TryParse(RiskLotsTP2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp2L)
                   && double.TryParse(RiskLotsTP3, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double riskTp3L)))
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblErrorTheLotsAreInInvalidFormat);
                        return;
                    }

                    //Check that no risk is zero
                    if (Math.Abs(riskTp1L) <= 0 || Math.Abs(riskTp2L) <= 0 || Math.Abs(riskTp3L) <= 0)
                    {
                        _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                        return;
                    }

                    // With both flags true, this overwrites the Percentage type set above, so
                    // TradeRiskTP ends as Fixedlot while the percentage values remain stored.
                    SettingsManager.Options.TradeRiskTP = TPTradeRisk.Fixedlot;
                    SettingsManager.Options.RiskLotsTP1 = riskTp1L;
                    SettingsManager.Options.RiskLotsTP2 = riskTp2L;
                    SettingsManager.Options.RiskLotsTP3 = riskTp3L;
                }

                // Reached only when every enabled block passed its checks, so a failed entry is
                // never written to disk.
                SettingsManager.SaveSettings();

                // Closing happens after persisting, so a subscriber that reacts to the close
                // already sees the saved options.
                OnCloseWindows?.Invoke();
            }
        }

        #endregion
    }
}
