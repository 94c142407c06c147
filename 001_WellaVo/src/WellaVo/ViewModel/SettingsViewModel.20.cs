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
        /// Bindings listen to this event, and the property name passed with it must match the bound
        /// property name exactly or the view does not update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These three fields are static and shared across all SettingsViewModel instances, unlike
        /// the instance fields below.
        /// </summary>
        private static bool mIsInitialized;
        private static bool mIsUpdating;
        private static string mStatusText;

        public string currentUtcTime;
        public bool divideLotByTpCount;
        public ICommand pairSettingsCommand;
        public bool reversePriceAction;
        public string riskPercentageLots;
        public string riskyTradePercentageRisk;
        public string smartEntry;
        public bool useTradeRiskChannel;
        public bool useTradeRiskLots;
        public bool useTradeRiskPercentage;

        private string mAccountAmount;
        private string mAccountCurrency;

        /// <summary>
        /// The setter raises change notification even when the value is unchanged, so every
        /// assignment refreshes bound controls.
        /// </summary>
        public string AccountAmount { get => mAccountAmount;
            set {
                mAccountAmount = value;
                OnPropertyChanged("AccountBalance");
                // After the named notification, InvokeOnPropertyChanged is called on every
                // settings setter, so any assignment runs its extra handling too.
                InvokeOnPropertyChanged();
            }
        }
        public string AccountCurrency { get => mAccountCurrency;
            set {
                mAccountCurrency = value;
                OnPropertyChanged("AccountCurrency");
                InvokeOnPropertyChanged();
            }
        }
        private bool mAdaptBrokerSpread;
        
        /// <summary>
        /// Every option property follows the same pattern: store the field, raise PropertyChanged
        /// with the property name, then call InvokeOnPropertyChanged.
        /// </summary>
        public bool AdaptBrokerSpread {
            get => mAdaptBrokerSpread;
            set {
                mAdaptBrokerSpread = value;
                OnPropertyChanged("AdaptBrokerSpread");
                InvokeOnPropertyChanged();
            }
        }
        private bool mAllowModifySL;
        
        public bool AllowModifySL {
            get => mAllowModifySL;
            set {
                mAllowModifySL = value;
                OnPropertyChanged("AllowModifySL");
                InvokeOnPropertyChanged();
            }
        }
        private bool mAllowTrailing;
        private bool mBotRunIfConnected;
        private bool mDoPairCalculationForAllPositions;
        private bool mDontMulitplyLots;
        private bool mDoTrailingWhenOrderWasSuccessfulOnly;
        private bool mDoTrailingWhenOrderWasStoppedOnly;
        private bool mHandleStopAsPending;
        private string mAvailableMoney;
        private System.Windows.Media.Brush mBotStatusBodykit;
        private System.Windows.Visibility mBotStatusVisibility;
        private ICommand mEditPermittedChatUsersCommand;
        private ICommand mBackCommand;
        private ICommand mOpenTendencyPage;
        private string mAcceptedSymbols;
        private System.Windows.Media.Brush mBotStatusDescriptionBodykit;
        private string mBlockedSymbols;
        private System.Windows.Media.Brush mSendedHits;
        private string mBotStatusText;
        private System.Windows.Media.Brush mReceiverSubchannelLimitTextColor;
        private ICommand mSaveCommand;
        private ICommand mDiscardPairCommand;
        private ICommand mOpenSiteLinkIxtarioCommand;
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
        private DateTime mLoadingDateFrom;
        private DateTime mLoadingDateTo;
        private ICommand mPairSettingsSaveSelectedCommand;
        private ICommand mSmartTradingCommand;
        private string mBotStatusDescriptionText;
        private ICommand mSymbolSettingsResetAllCommand;
        private string mEmailAddress;
        private string mImageMraktes8;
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
        private MainTradeRisk mTradeRiskType;
        private string checkedNewsMsg;
        private string newNewsMsg;
        private string gotNewMsg;
        private string mEntryLineTolerancePip;
        private string mEntryLineToleranceMsUntilCancelation;
        private bool mImportantNewsFilterEnabled;
        private string mEntryLineToleranceCancelationPip;
        private bool mIsGodModeAndUserWantToInteract;
        private bool mIsIpAddressAndInternalIpAddressTheSame;
        private string mMaxOpenRequestAction;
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
        private string mRiskPercentageLotAgainstBalancePer10kUSD;
        private string mReceiverSubchannelLimitText;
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
        private bool mIsLoading;
        private bool mIsSaving;
        private bool mIsPremiumLoaded;
        private bool mIsNewsLoading;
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
        
        public SettingsViewModel()
        {
            // Chat links start empty and are filled later, so bindings must tolerate an empty
            // list.
            MetaTraderChatLinks = new ObservableCollection<TelegramChatLinkViewModel>();

            // Plain string lists are bound directly to combo boxes. Their order is the order shown
            // to the user.
            TargetDateType = new ObservableCollection<string>() { "d1", "d4", "h1", "m15", "m30", "m5" };
            // Entries come from the Language enum names, so each string matches an enum member
            // exactly and can be parsed back with Enum.Parse.
            TargetStatusType = new ObservableCollection<string>() { Language.English.ToString(), Language.German.ToString(), Language.French.ToString(), Language.Spanish.ToString(), Language.Italian.ToString() };
            // The leading underscores are part of the values and must stay, since the selected
            // string is the value that is used.
            TargetStrategyType = new ObservableCollection<string>() { "_001", "_002", "_005", "_010", "_011", "_012", "_013", "_014", "_102", "_103", "_106", "_200", "_202", "_203", "_205", "_401" };
            TargetTradeType = new ObservableCollection<string>() { "Asia", "Indices", "Swing", "Pair" };
            TargetSubType = new ObservableCollection<string>() { "Bearish", "Bullish", "Half", "None" };

            TargetDateTypeComboBoxItem = new ObservableCollection<ComboBoxItem>();
            // Tag carries the enum value the selection is read from, while Content carries the
            // localized label that is shown. Matching must use Tag, because Content changes with
            // the UI language.
            TargetDateTypeComboBoxItem.Add(new ComboBoxItem() { Tag = WellaVo.Model.Enums.TargetDateType.d1, Content = Bot.Resources.UIResources.EnumDaily});
            TargetDateTypeComboBoxItem.Add(new ComboBoxItem() { Tag = WellaVo.Model.Enums.TargetDateType.d4, Content = Bot.Resources.UIResources.EnumWeekly });
            TargetDateTypeComboBoxItem.Add(new ComboBoxItem() { Tag = WellaVo.Model.Enums.TargetDateType.mn1, Content = Bot.Resources.UIResources.EnumMonthly });

            // Week days start empty and are filled by InitializeSettings or later code, not here.
            WeekDays = new ObservableCollection<WeekDayItemViewModel>();

            // Settings are loaded before any connection handler is attached or called, so those
            // handlers see filled settings. The collections above are created first so
            // InitializeSettings can add to them.
            InitializeSettings(true);
            // The premium loading indicator starts hidden until a premium load makes it visible.
            LoadingPremiumVisibility = System.Windows.Visibility.Collapsed;

            // These manager events are static, so they hold a reference to this view model for as
            // long as the handlers stay attached.
            MetaTraderManager.ConnectionStateChanged += metatraderProvider_OnConnectionChanged;
            TelegramBotManager.OnConnectionChanged += TelegramBotManager_OnConnectionChanged;
            TelegramClientManager.OnConnectionChanged += OnConnectionChanged;
            LicenseManager.OnRegistrationChanged += OnLicenseInfo;

            // Removing the handler before adding it keeps one subscription per handler on this
            // static event if this constructor runs again for the same instance. Each new instance
            // still adds its own handler, and the static event keeps that instance reachable until
            // the handler is removed.
            SettingsManager.OnNewSettingsLoaded -= OnSettingsLoaded;
            SettingsManager.OnNewSettingsLoaded += OnSettingsLoaded;

            // The handlers are called once by hand so the status fields reflect the state that
            // existed before this view model subscribed. They run after the subscriptions above,
            // so a change arriving in between is still handled.
            metatraderProvider_OnConnectionChanged(MetaTraderManager.IsConnected ? MetatraderConnectionState.CONNECTED : MetatraderConnectionState.DISCONNECT);
            OnConnectionChanged(TelegramClientManager.IsConnected);
            TelegramBotManager_OnConnectionChanged(TelegramBotManager.IsConnected);
            OnLicenseInfo(LicenseManager.IsRegistered);
            
            // The time is read once at construction and is not refreshed here. ToShortTimeString
            // formats it with the current culture, for example "14:05" or "2:05 PM".
            CurrentUtcTime = Bot.Resources.UIResources.lblCurrentUTC + DateTime.UtcNow.ToShortTimeString();

            // This flag is static, so it is shared by every instance. After the first constructor
            // finishes it stays true for all later instances.
            mIsInitialized = true;
        }
        #endregion
    }
}
