/*
 * Holds the backing state of the settings view model, a partial class whose other parts expose
 * these fields through properties such as BottyPremiumVisibility and raise PropertyChanged. No
 * field here has an initializer, so each starts at its type's default: false for flags, null for
 * strings, brushes, commands and the combo box item, DateTime.MinValue for dates, and Visible for
 * Visibility values. Apart from the three static fields, every value belongs to one view model
 * instance.
 */
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Managers;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.Model.Interface;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : IDisposable, INotifyPropertyChanged, IPremium
    {
        #region Member Variables

        /// <summary>
        /// These three fields are static and shared across all SettingsViewModel instances, unlike
        /// the instance fields below.
        /// </summary>
        private static bool mIsInitialized;
        /// <summary>
        /// Static fields are not reset when a new instance is created, so a second settings view
        /// model starts with whatever an earlier one left here.
        /// </summary>
        private static bool mIsUpdating;
        private static string mStatusText;

        /// <summary>
        /// The account amount and currency are kept as text, so any arithmetic on the amount needs
        /// a parse first.
        /// </summary>
        private string mAccountAmount;
        private string mAccountCurrency;

        private bool mAdaptBrokerSpread;
        
        private bool mAllowModifySL;
        
        private bool mAllowTrailing;
        private bool mBotRunIfConnected;
        private bool mDoPairCalculationForAllPositions;
        private bool mDontMulitplyLots;
        private bool mDoTrailingWhenOrderWasSuccessfulOnly;
        private bool mDoTrailingWhenOrderWasStoppedOnly;
        private bool mHandleStopAsPending;
        /// <summary>
        /// Available money is also stored as a string, not a number.
        /// </summary>
        private string mAvailableMoney;
        /// <summary>
        /// This is a WPF brush that stays null until assigned, and a null brush bound to a brush
        /// property paints nothing.
        /// </summary>
        private System.Windows.Media.Brush mBotStatusBodykit;
        /// <summary>
        /// This is the backing field of BottyPremiumVisibility. Because Visibility defaults to
        /// Visible, whatever binds to that property starts shown until a value is set.
        /// </summary>
        private System.Windows.Visibility mBotStatusVisibility;
        /// <summary>
        /// Command fields stay null until assigned, so a binding to an unassigned one has no
        /// command to run.
        /// </summary>
        private ICommand mConnectTelegramCommand;
        private ICommand mDisconnectBotCommand;
        private ICommand mDisconnectMetatraderCommand;
        private string mAcceptedSymbols;
        private System.Windows.Media.Brush mBotStatusDescriptionBodykit;
        private string mBlockedSymbols;
        /// <summary>
        /// mSendedHits holds a brush, while the matching text is kept separately in
        /// mSendedHitsText.
        /// </summary>
        private System.Windows.Media.Brush mSendedHits;
        private string mBotStatusText;
        private System.Windows.Media.Brush mReceiverSubchannelLimitTextColor;
        private ICommand mDisconnectTelegramCommand;
        private ICommand mRefreshTelegramAccountCommand;
        private ICommand mOpenSiteLinkIxtarioCommand;
        /// <summary>
        /// This MahApps dialog coordinator shows Metro dialogs for this view model and is null
        /// until assigned.
        /// </summary>
        private IDialogCoordinator mDialogCoordinator;
        private ICommand mOpenContact;
        private ICommand mOpenDiscordLinkCommand;
        private ICommand mExportPairSettingsCommand;
        private bool mHideSL;
        private bool mHideTP;
        private string mBotStatusDescription;
        private ICommand mForceSavePairCommand;
        private ICommand mSendTestMessageToSelectedTelegramChannel;
        private ICommand mSimulationEveryTradeImmune;
        private ICommand mPairSettingsResetAllCommand;
        private ICommand mPairSettingsResetSelectedCommand;
        private ICommand mPairSettingsResetSymbolCommand;
        private ICommand mPairSettingsSaveAllCommand;
        /// <summary>
        /// Both ends of the loading range default to DateTime.MinValue, so until they are set the
        /// from and to dates are equal.
        /// </summary>
        private DateTime mLoadingDateFrom;
        private DateTime mLoadingDateTo;
        private ICommand mPairSettingsSaveSelectedCommand;
        private ICommand mSmartTradingCommand;
        private string mBotStatusDescriptionText;
        private ICommand mSymbolSettingsResetAllCommand;
        private string mEmailAddress;
        private string mImageMraktes8;
        /// <summary>
        /// License dates and identifiers are held as strings, not DateTime, so comparing them as
        /// dates needs parsing.
        /// </summary>
        private string licenseExpireDate;
        private ICommand mSymbolSettingsResetSelectedCommand;
        private bool mIgnoreSleepingHours;
        private string licenseLastActiveDate;
        private bool mIgnoringDigitZero;
        private System.Windows.Media.Brush mStatusMessageBrush;
        private string licenseId;
        private System.Windows.Media.ImageSource mImageSource;
        private System.Windows.Visibility mNewsUpdatedVisibility;
        private string licenseType;
        private string serverTimeFromTelegram;
        private string mSended;
        private string mSendedHitsText;
        /// <summary>
        /// This holds the zero value of MainTradeRisk until it is assigned.
        /// </summary>
        private MainTradeRisk mTradeRiskType;
        private string checkedNewsMsg;
        private string newNewsMsg;
        private string gotNewMsg;
        /// <summary>
        /// Entry-line tolerances in pips and milliseconds are stored as text and must be parsed
        /// before they are used in any calculation.
        /// </summary>
        private string mEntryLineTolerancePip;
        private string mEntryLineToleranceMsUntilCancelation;
        private bool mImportantNewsFilterEnabled;
        private string mEntryLineToleranceCancelationPip;
        private bool mIsGodModeAndUserWantToInteract;
        private bool mIsIpAddressAndInternalIpAddressTheSame;
        private string mMaxOpenRequestAction;
        /// <summary>
        /// Break-even distances in pips and points are text fields, like the tolerances above.
        /// </summary>
        private string mBEPipsRequiredToMove;
        private string mBEPointsRequiredToMove;
        private string mBEPipsToGive;
        private string mBEPointsToGive;
        private ICommand mSymbolSettingsResetSymbolCommand;
        private ICommand mSymbolSettingsSaveAllCommand;
        private ICommand mSymbolSettingsSaveSelectedCommand;
        private bool isClientConnected;
        private string mLocalTelegramTestMessage;
        private string mBotLogicVersion;
        private string mImageChannel;
        private string mImageSetting;
        /// <summary>
        /// The risk value per 10k USD is kept as a string, not a decimal.
        /// </summary>
        private string mRiskPercentageLotAgainstBalancePer10kUSD;
        private string mReceiverSubchannelLimitText;
        /// <summary>
        /// This holds the selected ComboBoxItem and stays null until a selection is made.
        /// </summary>
        private ComboBoxItem mSelectedTargetDateTypeItem;
        private bool isMetaTraderConnected;
        private bool isBotConnected;
        private bool mKeepHedgeOpenEveryTradeInProfit;
        private string mRegisterModeExePathForPhone;
        private bool mLimitLocalIpConnectionMode;
        private bool mThinkingTimeEnabled;
        private string mRegisterModeExeProfileForPhone;
        private string mRegisterModeExeMultiplePy;
        private string mHostServerTime;
        private string mSelectedSymbol;
        private string mSelectedChannel;
        /// <summary>
        /// The target date and the last news update both default to DateTime.MinValue.
        /// </summary>
        private DateTime mSettingsDateTargetDate;
        private DateTime mLastNewsUpdate;
        private ICommand mLoadOrderCommentCommand;
        private bool mTpSimulation;
        private bool mTpSimulationWithComments;
        private bool mTradingIsDeactivated;
        private bool mTradingIsDisabled;
        private bool mTrailingSLTPAfterHedge;
        private string mPremiumStatusText;
        private string mPremiumInfoText;
        /// <summary>
        /// The premium, upgrade, waiting, demo and license visibilities all start as Visible by
        /// default, so each is shown until code hides it.
        /// </summary>
        private System.Windows.Visibility mPremiumFormVisibility;
        private System.Windows.Visibility mUpgradeVisibility;
        private System.Windows.Visibility mWaitingVisibility;
        private ICommand mNoticeLblPremiumCommand;
        private System.Windows.Visibility mDemoVisibility;
        private System.Windows.Visibility mLicenseVisibility;
        private bool mTrailingWithTPHitsOnly;
        private ICommand mPairsDefaultSelectAllCommand;
        private System.Windows.Visibility mNewsScheduleVisibility;
        private bool mRestrictMoneyManagementTPStartsAtPrevEntry;
        private bool mNotLoadOrderComment;
        private bool mOpenTradesWithPause;
        private bool mOpenTradesWithPauseBB;
        private bool mOpenTradesWithPauseRsi;
        private bool mOpenTradeStartRealTime;
        private bool mOpenTradeWithCandleClose;
        private bool mRepeaterEnabled;
        private bool mCompareCommentNumberToSignal;
        private bool mLessRiskyAfterLossDay;
        private bool mLessRiskyAfterLossWeek;
        private bool mLessRiskyAfterLossDayUseHalf;
        private bool mLessRiskyAfterLossWeekUseHalf;
        private bool mLessRiskyAfterLossDayUseArrow;
        private bool mLessRiskyAfterLossWeekUseArrow;
        private bool mCloseOppositeTrade;
        private bool mAllowBreakEven;
        private bool mNotifyHasOpenOrders;
        private bool mChannelEntryBidOnly;
        private bool mOpenTradeConfirmation;
        private bool mTrailingSLTPAfterXDays;
        private bool notSaveOrderComment;
        private bool mAllowScaleIn;
        private bool mConfirmModifyTrades;
        private bool mConfirmCloseTrades;
        private bool mMigrateTradersSettings;
        private bool mCompareCloseTradeToEntryLineChannel;
        private bool mGetTradeMetricsEnabled;
        private bool mHideAccountSensitiveValues;
        /// <summary>
        /// mIsLoading, mIsSaving and mIsNewsLoading start false, so nothing reads as busy before
        /// work begins.
        /// </summary>
        private bool mIsLoading;
        private bool mIsSaving;
        private bool mIsPremiumLoaded;
        private bool mIsNewsLoading;
        /// <summary>
        /// This starts false, so a new instance reports no unsaved changes.
        /// </summary>
        private bool mHasUnsavedChanges;
        private bool mShowAdvancedSettings;
        private bool mShowPairSettings;
        private bool mShowSymbolSettings;
        private bool mIsDemoMode;
        private bool mIsWhiteLabelMode;
        private bool mIsLicenseValid;
        private bool mIsTestMessageSending;
        private bool mAutoStartBot;
        private bool mSoundEnabled;
        private bool mShowNotifications;
        private bool mCheckForUpdates;
        private bool mStartMinimized;
        private bool mMinimizeToTray;
        private string mNewsInfoText;
        private System.Windows.Visibility mPremiumLabelVisibility;
        private ICommand mPairsDefaultSelectNoneCommand;
        private System.Windows.Visibility mAccountInfoVisibility;
        private string mVersionText;

        #endregion
        #region Constructors
        
        #endregion
    }
}
