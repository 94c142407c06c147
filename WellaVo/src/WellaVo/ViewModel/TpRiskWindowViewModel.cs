/*
 * Edits take-profit risk values for three levels, either for a single channel or for the global
 * options. The constructor chooses the mode. With a channel model it loads that model's values;
 * otherwise it loads SettingsManager.Options. The constructor turns numbers into invariant-culture
 * strings for the bound text properties. SaveCommand parses and checks those strings. In global
 * mode it also writes them back to the options and saves them. In channel mode
 * GetChannelTpRiskModel builds a new model from the same strings. OnCloseWindows is raised only
 * when every check that applies has passed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.ViewModel
{
    public class TpRiskWindowViewModel : INotifyPropertyChanged
    {


        #region Properties
        /// <summary>
        /// Used only to show error messages. It is passed this view model as the dialog context.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// Fixed at construction: true when a channel model was supplied. It decides whether saving
        /// writes the global options or only validates, and whether GetChannelTpRiskModel returns
        /// anything.
        /// </summary>
        private readonly bool _useRisk;
        /// <summary>
        /// The six values are kept as raw text so the view can hold any input. They are parsed only
        /// when saving or building a model.
        /// </summary>
        private string _riskLotsTp1;
        private string _riskLotsTp2;
        private string _riskLotsTp3;
        private string _riskPercentageTp1;
        private string _riskPercentageTp2;
        private string _riskPercentageTp3;
        private ICommand _saveCommand;
        /// <summary>
        /// The two flags are separate booleans. Nothing in this class stops both being true or both
        /// false, and the later methods handle those cases in a fixed order.
        /// </summary>
        private bool _useRiskLots;
        private bool _useRiskPercentage;
        #endregion

        #region Events

        /// <summary>
        /// Raised at the end of a successful save so the owning window can close. A save that shows
        /// an error returns before raising it.
        /// </summary>
        public event Action OnCloseWindows;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Contructors

        /// <summary>
        /// Passing null for channelRisk selects global-options mode.
        /// </summary>
        public TpRiskWindowViewModel(IDialogCoordinator dialogCoordinator, ChannelsTpRiskModel channelRisk = null)
        {
            _dialogCoordinator = dialogCoordinator;

            if (channelRisk != null)
            {
                _useRisk = true;

                // Invariant culture keeps the decimal point a dot, so 1.5 shows as "1.5" on any
                // system. This matches the invariant parsing on save.
                RiskLotsTP1 = channelRisk.RiskLotsTP1 != 0 ? channelRisk.RiskLotsTP1.ToString(CultureInfo.InvariantCulture) : "0";
                RiskLotsTP2 = channelRisk.RiskLotsTP2 != 0 ? channelRisk.RiskLotsTP2.ToString(CultureInfo.InvariantCulture) : "0";
                RiskLotsTP3 = channelRisk.RiskLotsTP3 != 0 ? channelRisk.RiskLotsTP3.ToString(CultureInfo.InvariantCulture) : "0";
                RiskPercentageTP1 = channelRisk.RiskPercentageTP1 != 0 ? channelRisk.RiskPercentageTP1.ToString(CultureInfo.InvariantCulture) : "0";
                RiskPercentageTP2 = channelRisk.RiskPercentageTP2 != 0 ? channelRisk.RiskPercentageTP2.ToString(CultureInfo.InvariantCulture) : "0";
                RiskPercentageTP3 = channelRisk.RiskPercentageTP3 != 0 ? channelRisk.RiskPercentageTP3.ToString(CultureInfo.InvariantCulture) : "0";

                // Only the case that matches sets its flag, and the comparison in it is then
                // always true. Any other TradeRiskType value leaves both flags false.
                switch (channelRisk.TradeRiskType)
                {
                    case TPTradeRisk.Lots:
                        UseRiskLots = (int) channelRisk.TradeRiskType == (int) TPTradeRisk.Lots;
                        break;
                    case TPTradeRisk.Percentage:
                        UseRiskPercentage = (int) channelRisk.TradeRiskType == (int) TPTradeRisk.Percentage;
                        break;
                }
            }
            else
            {
                // Global mode reads the same six values from the shared options object instead of
                // from a channel model.
                RiskLotsTP1 = SettingsManager.Options.RiskLotsTP1 != 0 ? SettingsManager.Options.RiskLotsTP1.ToString(CultureInfo.InvariantCulture) : "0";
                RiskLotsTP2 = SettingsManager.Options.RiskLotsTP2 != 0 ? SettingsManager.Options.RiskLotsTP2.ToString(CultureInfo.InvariantCulture) : "0";
                RiskLotsTP3 = SettingsManager.Options.RiskLotsTP3 != 0 ? SettingsManager.Options.RiskLotsTP3.ToString(CultureInfo.InvariantCulture) : "0";
                RiskPercentageTP1 = SettingsManager.Options.RiskPercentageTP1 != 0 ? SettingsManager.Options.RiskPercentageTP1.ToString(CultureInfo.InvariantCulture) : "0";
                RiskPercentageTP2 = SettingsManager.Options.RiskPercentageTP2 != 0 ? SettingsManager.Options.RiskPercentageTP2.ToString(CultureInfo.InvariantCulture) : "0";
                RiskPercentageTP3 = SettingsManager.Options.RiskPercentageTP3 != 0 ? SettingsManager.Options.RiskPercentageTP3.ToString(CultureInfo.InvariantCulture) : "0";

                // Same selection as above, but driven by the stored global TradeRiskTP.
                switch (SettingsManager.Options.TradeRiskTP)
                {
                    case TPTradeRisk.Lots:
                        UseRiskLots = (int)SettingsManager.Options.TradeRiskTP == (int)TPTradeRisk.Lots;
                        break;
                    case TPTradeRisk.Percentage:
                        UseRiskPercentage = (int)SettingsManager.Options.TradeRiskTP == (int)TPTradeRisk.Percentage;
                        break;
                }
            }
        }

        #endregion
        #region Bindings

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged. It does no parsing or checking.
        /// </summary>
        public string RiskLotsTP1
        {
            get => _riskLotsTp1;
            set
            {
                _riskLotsTp1 = value;
                OnPropertyChanged(nameof(RiskLotsTP1));
            }
        }
        public string RiskLotsTP2
        {
            get => _riskLotsTp2;
            set
            {
                _riskLotsTp2 = value;
                OnPropertyChanged(nameof(RiskLotsTP2));
            }
        }

        public string RiskLotsTP3
        {
            get => _riskLotsTp3;
            set
            {
                _riskLotsTp3 = value;
                OnPropertyChanged(nameof(RiskLotsTP3));
            }
        }
        public string RiskPercentageTP1
        {
            get => _riskPercentageTp1;
            set
            {
                _riskPercentageTp1 = value;
                OnPropertyChanged(nameof(RiskPercentageTP1));
            }
        }

        public string RiskPercentageTP2
        {
            get => _riskPercentageTp2;
            set
            {
                _riskPercentageTp2 = value;
                OnPropertyChanged(nameof(RiskPercentageTP2));
            }
        }

        public string RiskPercentageTP3
        {
            get => _riskPercentageTp3;
            set
            {
                _riskPercentageTp3 = value;
                OnPropertyChanged(nameof(RiskPercentageTP3));
            }
        }

        /// <summary>
        /// Created on first access and then cached, so bindings always receive the same command
        /// instance.
        /// </summary>
        public ICommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new CommandHandler(SaveTransferCommand)); }
        }

        /// <summary>
        /// Setting this does not clear UseRiskPercentage; the two are independent.
        /// </summary>
        public bool UseRiskLots
        {
            get => _useRiskLots;
            set
            {
                _useRiskLots = value;
                OnPropertyChanged(nameof(UseRiskLots));
            }
        }

        public bool UseRiskPercentage
        {
            get => _useRiskPercentage;
            set
            {
                _useRiskPercentage = value;
                OnPropertyChanged(nameof(UseRiskPercentage));
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a channel risk model from the current text. It returns null in global mode, when
        /// neither flag is set, or when any of the three relevant values fails to parse.
        /// </summary>
        public ChannelsTpRiskModel GetChannelTpRiskModel()
        {
            ChannelsTpRiskModel _itemModel = null;

            // In global mode the values live in SettingsManager.Options, so no channel model is
            // produced.
            if (!_useRisk)
                return (_itemModel);


            // Percentage is checked first and returns either way. If both flags are true, the lots
            // values are ignored here.
            if (UseRiskPercentage)
            {
                if (double.TryParse(RiskPercentageTP1, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out double riskPercentageTp1) &&
                    double.TryParse(RiskPercentageTP2, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out double riskPercentageTp2) &&
                    double.TryParse(RiskPercentageTP3, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out double riskPercentageTp3))
                {
                    _itemModel = new ChannelsTpRiskModel(TPTradeRisk.Percentage, riskPercentageTp1, riskPercentageTp2, riskPercentageTp3);
                }

                // A null result here means at least one percentage value is not a valid number.
                // Zero values are not rejected in this method; only the save path checks for them.
                return (_itemModel);
            }

            // Reached only when UseRiskPercentage is false.
            if (UseRiskLots)
            {
                if (double.TryParse(RiskLotsTP1, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out double riskLotsTp1) &&
                    double.TryParse(RiskLotsTP2, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out double riskLotsTp2) &&
                    double.TryParse(RiskLotsTP3, NumberStyles.Float, CultureInfo.InvariantCulture,
                        out double riskLotsTp3))
                {
                    _itemModel = new ChannelsTpRiskModel(TPTradeRisk.Lots, riskLotsTp1, riskLotsTp2, riskLotsTp3);
                }
            }

            return (_itemModel);
        }

        /// <summary>
        /// Raises PropertyChanged with the given name. CallerMemberName fills in the caller's name
        /// when the argument is left out.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first means a handler that unsubscribes between the null check
            // and the call cannot cause a null dereference.
            PropertyChangedEventHandler temp = PropertyChanged;

            temp?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Runs the checks for each selected risk type. In global mode it also stores and persists
        /// the values. It then raises OnCloseWindows. Any failed check shows a dialog and returns,
        /// leaving the window open.
        /// </summary>
        void SaveTransferCommand()
        {
            // Channel mode only checks the values. The numbers are not stored anywhere here and
            // must be read afterwards through GetChannelTpRiskModel.
            if (_useRisk)
            {
                if (UseRiskPercentage)
                {
                    // Parsing uses NumberStyles.Float with invariant culture. "1.5" parses, but
                    // "1,5" fails because thousands separators are not allowed. Failing input gets
                    // the invalid-format message.
                    if (!(double.TryParse(RiskPercentageTP1, NumberStyles.Float, CultureInfo.InvariantCulture,
                              out var riskPercentageTp1) &&
                          double.TryParse(RiskPercentageTP2, NumberStyles.Float, CultureInfo.InvariantCulture,
                              out var riskPercentageTp2) &&
                          double.TryParse(RiskPercentageTP3, NumberStyles.Float, CultureInfo.InvariantCulture,
                              out var riskPercentageTp3)))
                    {
                        // The dialog task is discarded rather than awaited. The method returns at
                        // once, and the dialog is shown asynchronously.
                        _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblErrorTheLotsAreInInvalidFormat, MessageDialogStyle.Affirmative);
                        return;
                    }

                    // Math.Abs(x) <= 0 holds only for zero. So 0 is refused while -2 or 0.01 pass;
                    // the check rejects zero, not negative values.
                    if (Math.Abs(riskPercentageTp1) <= 0 || Math.Abs(riskPercentageTp2) <= 0 || Math.Abs(riskPercentageTp3) <= 0)
                    {
                        _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                        Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero, MessageDialogStyle.Affirmative);
                        return;
                    }
                }

                // This is not an else branch. When both flags are true, the lots values are
                // checked as well.
                if (UseRiskLots)
                {
                    if (double.TryParse(RiskLotsTP1, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskLotsTp1) &&
                        double.TryParse(RiskLotsTP2, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskLotsTp2) &&
                        double.TryParse(RiskLotsTP3, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskLotsTp3))
                    {
                        // The parse and zero checks come in the opposite order from the percentage
                        // branch above, but the outcome is the same: invalid format first, then
                        // zero.
                        if (Math.Abs(riskLotsTp1) <= 0 || Math.Abs(riskLotsTp2) <= 0 || Math.Abs(riskLotsTp3) <= 0)
                        {
                            _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero, MessageDialogStyle.Affirmative);
                            return;
                        }
                    }
                    else
                    {
                        _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblErrorTheLotsAreInInvalidFormat, MessageDialogStyle.Affirmative);
                        return;
                    }
                }
            }
            else
            {
                // With neither flag set, both branches are skipped. The options are then saved
                // unchanged and the window closes.
                if (UseRiskPercentage)
                {
                    // The risk type is assigned only with the checked values, so a refused entry
                    // leaves the in-memory options as they were.
                    if (double.TryParse(RiskPercentageTP1, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskPercentageTp1) &&
                        double.TryParse(RiskPercentageTP2, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskPercentageTp2) &&
                        double.TryParse(RiskPercentageTP3, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskPercentageTp3))
                    {
                        if (Math.Abs(riskPercentageTp1) <= 0 || Math.Abs(riskPercentageTp2) <= 0 || Math.Abs(riskPercentageTp3) <= 0)
                        {
                            _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero, MessageDialogStyle.Affirmative);
                            return;
                        }

                        SettingsManager.Options.TradeRiskTP = TPTradeRisk.Percentage;
                        SettingsManager.Options.RiskPercentageTP1 = riskPercentageTp1;
                        SettingsManager.Options.RiskPercentageTP2 = riskPercentageTp2;
                        SettingsManager.Options.RiskPercentageTP3 = riskPercentageTp3;
                    }
                    else
                    {
                        _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblErrorTheLotsAreInInvalidFormat, MessageDialogStyle.Affirmative);
                        return;
                    }
                }

                // When both flags are true, this branch runs after the percentage one. The stored
                // risk type then ends as Lots, while both sets of numbers are kept.
                if (UseRiskLots)
                {
                    if (double.TryParse(RiskLotsTP1, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskLotsTp1) &&
                        double.TryParse(RiskLotsTP2, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskLotsTp2) &&
                        double.TryParse(RiskLotsTP3, NumberStyles.Float, CultureInfo.InvariantCulture,
                            out var riskLotsTp3))
                    {
                        if (Math.Abs(riskLotsTp1) <= 0 || Math.Abs(riskLotsTp2) <= 0 || Math.Abs(riskLotsTp3) <= 0)
                        {
                            _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero, MessageDialogStyle.Affirmative);
                            return;
                        }

                        // These assignments change only the in-memory options. They reach storage
                        // only through the SaveSettings call below.
                        SettingsManager.Options.TradeRiskTP = TPTradeRisk.Lots;
                        SettingsManager.Options.RiskLotsTP1 = riskLotsTp1;
                        SettingsManager.Options.RiskLotsTP2 = riskLotsTp2;
                        SettingsManager.Options.RiskLotsTP3 = riskLotsTp3;
                    }
                    else
                    {
                        _ = _dialogCoordinator.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
                            Bot.Resources.UIResources.lblErrorTheLotsAreInInvalidFormat, MessageDialogStyle.Affirmative);
                        return;
                    }
                }

                // Reached only if every selected branch passed. A failure in the lots branch can
                // still leave percentage values already assigned in memory, but not saved.
                SettingsManager.SaveSettings();
            }

            // Null-conditional so that saving still works when no window has subscribed.
            OnCloseWindows?.Invoke();
        }

        #endregion

    }
}
