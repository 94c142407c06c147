/*
 * Backs the settings screen with a view model that holds its options in fields, exposes them to
 * WPF through properties that raise PropertyChanged and save right away, and supplies fixed choice
 * lists for its combo boxes. The constructor builds those lists and calls ChargeSettings(true). It
 * then subscribes to static events of the MetaTrader, Telegram bot, Telegram client, license and
 * settings managers. Right after subscribing it calls each handler once with that manager's
 * current state, so the connection and license displays start out correct instead of waiting for
 * the next change. Because those events are static, the managers keep each instance reachable
 * while its handlers stay attached.
 */
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.WPF;
using Google.Cloud.Firestore;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using Microsoft.Win32;
using MtApi;
using MtApi5;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Security.Policy;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Bot.Resources;
using System.Windows;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using LicenseManager = WellaVo.Managers.LicenseManager;

namespace WellaVo.ViewModel;

public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
{
    /// <summary>
    /// Static, so every instance shares it: it turns true when the first constructor finishes, and
    /// nothing here sets it back to false.
    /// </summary>
    private static bool isInitialized;
    private bool staticFlag;
    private static string staticText;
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
    /// <summary>
    /// Kept as the text the user typed; its setter does no parsing or range check.
    /// </summary>
    private string accountAmount;
    private string accountCurrency;
    private bool adaptBrokerSpread;
    private bool adaptTradeInPips;
    private bool allowModifySL;
    private bool allowModifyTP;
    private bool allowSmartEdit;
    private bool allowTradingBySchedule;
    private bool allowTradingByWeekDay;
    private bool allowTradingFuture;
    private bool alwaysTakeLastTp;
    private bool autosubmit;
    private string license;
    private Brush autosubmitStatusColor;
    private string autosubmitStatus;
    private Visibility ixtarioPremiumVisibility;
    private ICommand brokerAliasPairSettingsCommand;
    private ICommand changeLicenseVisibilityCommand;
    private ICommand connectCommand;
    private string connectionBotStatus;
    private Brush connectionBotStatusColor;
    private string connectionStatus;
    private Brush connectionStatusColor;
    private string connectionTelegramStatus;
    private Brush connectionTelegramStatusColor;
    private ICommand connectMetatraderLegacyCommand;
    private ICommand editRiskOnEachTpCommand;
    private ICommand editSmartBreakEvenCommand;
    private IDialogCoordinator dialogCoordinator;
    private ICommand editIgnoreWordsCommand;
    private ICommand editCloseAllWordsCommand;
    private ICommand editSkipTradeWordsCommand;
    private bool dividePercentageByTpCount;
    private bool duplicateProtection;
    private string helpText;
    private ICommand editSmartCloseCommand;
    private ICommand editSmartCloseHalfCommand;
    private ICommand editSmartModifySlCommand;
    private ICommand editSmartModifyTPCommand;
    private ICommand editSmartSecureCommand;
    private ICommand exportSettingsCommand;
    private ICommand forwardChatsCommand;
    private ICommand generateTelegramBotCommand;
    private ICommand importSettingsCommand;
    private ICommand recoverTradeCommand;
    private DateTime endCustomTime1;
    private DateTime endCustomTime2;
    private ICommand removeRunningTradesCommand;
    private ICommand startTutorialCommand;
    private string duplicateTradeValue;
    private ICommand tpSlOpenSettingCommand;
    private string gabPipsPendingOrder;
    private string highAfterMin;
    private string highBeforeMin;
    private ICommand unregisterLicenseCommand;
    private bool isBotGenerationNotBusy;
    private string highBeforeMinStopper;
    private bool isLicenseMasked;
    private Brush licenseStateColor;
    private string localization;
    private ImageSource imageSource;
    private Visibility loadingPremiumVisibility;
    private string lowAfterMin;
    private string lowBeforeMin;
    private string lowBeforeMinStopper;
    private string maximalTradeCount;
    private MainTradeRisk mainTradeRisk;
    private string maxSLSize;
    private string trendFilterAdxLevel;
    private bool useTrendFilter;
    private string minSLSize;
    private string overrideSLPipsValue;
    private string overrideTPPipsValue;
    private string overrideTP2PipsValue;
    private bool notInsertComment;
    private string overrideTP3PipsValue;
    private bool overridePrice;
    private bool replaceTP3ByLast;
    private string pendingOrderExpirationDays;
    private string pendingOrderExpirationHours;
    private string pendingOrderExpirationMinuts;
    private string selectedMartingaleMultiplier;
    private string selectedMaximumMartingaleEntries;
    private string selectedPartialClosureTP1;
    private string selectedPartialClosureTP2;
    private ICommand showMyAccountCommand;
    private ICommand contactSupportCommand;
    private ICommand command26;
    private bool sendTP1;
    private string selectedPartialClosureTP3;
    private string selectedSmartCloseHalfPercentage;
    private string selectedPriceRangeSelection;
    private string slippage;
    private string smartLaunchPercentage;
    private string smartPips;
    private string smartShift;
    private string smartSLValue;
    private ComboBoxItem selectedComboBoxItem;
    private bool sendTP2;
    private bool sendTP3;
    private bool smartEntryInPercentage;
    private string smartTrailingStop;
    private bool smartEntryInPips;
    private bool stopTradeActionBenefit;
    private string targetGainPercentage;
    private string targetLoosePercentage;
    private string warningTpMessage;
    private string montanteLots;
    private string expirationDate;
    private DateTime startCustomTime1;
    private DateTime startCustomTime2;
    private ICommand command27;
    private bool stopTradeActionBoth;
    private bool stopTradeActionDeficit;
    private bool takeSlOpen;
    private bool takeTpOpen;
    private bool uniqueBreakEven;
    private string riskPercentage;
    private string licenseStatus;
    private Visibility telegramBotConnectedVisibility;
    private Visibility telegramConnectedVisibility;
    private Visibility tpVisibility;
    private ICommand command28;
    private Visibility tradeStopperVisibility;
    private Visibility unregisterLicenseVisibility;
    private bool useCustomSchedule1;
    private ICommand command29;
    private Visibility warningTpVisibility;
    private bool useCustomSchedule2;
    private bool useDuplicateTrade;
    private bool useHighAfter;
    private bool useHighBefore;
    private bool useHighBeforeStopper;
    private bool useHighImpact;
    private bool useLowAfter;
    private bool useLowBefore;
    private bool useLowBeforeStopper;
    private bool useLowImpact;
    private bool useMartingaleStrategy;
    private bool useMaximalTradeCount;
    private bool useMaxSLSize;
    private bool useMediumAfter;
    private bool useMediumBefore;
    private bool useMediumBeforeStopper;
    private bool useMediumImpact;
    private bool useMinSLSize;
    private bool useOneClickingMode;
    private bool intelliSpread;
    private bool dynamicBreakeven;
    private bool useSmartPartialSmartSecure;
    private bool useSmartPendingOrders;
    private bool useSmartPips;
    private bool useSmartRiskyTrade;
    private bool useSmartSecure;
    private bool useSmartShift;
    private bool useSmartSL;
    private bool skipValidation;
    private bool useSmartTpMultiple;
    private bool useSmartTpUnique;
    private bool smartTpMultipleWhenTp1Hit;
    private bool smartTpMultipleWhenTp2Hit;
    private bool smartTpUniqueWhenTp1Hit;
    private bool smartTpUniqueWhenTp2Hit;
    private bool useSmartTrailingStop;
    private bool useSmartCloseAll;
    private bool useStopTradingWithTarget;
    private bool useTradeRiskTP;
    private bool useUniqueTradePerPair;
    private bool useWhenTpIsHit;
    private bool noBotMode;
    private string text47;
    private Visibility myAccountVisibility;
    private bool passionTradingForex;
    private string text48;
    private bool passionTradingIndices;
    private bool passionTradingGold;
    private bool passionTradingCrypto;
    private bool passionTradingMontante;
    private bool enforceMinimumLotSize;
    private bool isPremiumLicense;
    private ICommand command30;
    private ObservableCollection<TelegramChatLinkViewModel> telegramChatLinks;
    private ObservableCollection<string> brokers;
    private ObservableCollection<string> languages;
    private ObservableCollection<string> listPartialClosurePercentage;
    private ObservableCollection<string> priceOptions;
    private ObservableCollection<string> martingaleMultiplierList;
    private ObservableCollection<string> maxMartingaleEntriesList;

    /// <summary>
    /// Trend filter timeframes as the integer values of TrendFilterTimeframe, ordered from M1 up to
    /// Daily. The readonly modifier fixes only the array reference, so any caller can still
    /// overwrite an element, and the change would be seen by every instance.
    /// </summary>
    public static readonly int[] TrendFilterTimeframes =
    [
        (int)TrendFilterTimeframe.M1,
        (int)TrendFilterTimeframe.M2,
        (int)TrendFilterTimeframe.M4,
        (int)TrendFilterTimeframe.M5,
        (int)TrendFilterTimeframe.M6,
        (int)TrendFilterTimeframe.M10,
        (int)TrendFilterTimeframe.M12,
        (int)TrendFilterTimeframe.M15,
        (int)TrendFilterTimeframe.M20,
        (int)TrendFilterTimeframe.M30,
        (int)TrendFilterTimeframe.H1,
        (int)TrendFilterTimeframe.H2,
        (int)TrendFilterTimeframe.H4,
        (int)TrendFilterTimeframe.H6,
        (int)TrendFilterTimeframe.H8,
        (int)TrendFilterTimeframe.H12,
        (int)TrendFilterTimeframe.Daily
    ];

    /// <summary>
    /// Filled once in the constructor and never reassigned; readonly stops the field from being
    /// replaced, not the list contents from being edited.
    /// </summary>
    private readonly List<string> trendFilterModes;
    private readonly List<string> trendFilterOptions;
    private readonly List<string> trendFilterTypes;
    private readonly List<string> trendFilterConditions;
    private readonly List<string> trendFilterNoDataOptions;
    private int number01;
    private int number02;
    private string text49;
    private bool flag90;
    private string text50;
    private string text51;
    private string text52;
    private int number03;
    private int number04;
    private bool flag91;
    private int number05;
    private ObservableCollection<ComboBoxItem> targetDateTypes;
    private Visibility isNotPassionTrading;
    private string text53;
    private Visibility telegramConnectingVisibility;
    private ObservableCollection<WeekDayItemViewModel> weekDays;

    public SettingsViewModel()
    {
        // Created empty here so bindings have a collection to observe before anything adds chat
        // links.
        telegramChatLinks = new ObservableCollection<TelegramChatLinkViewModel>();
        // Broker names are display strings in a fixed order of seven entries; any code that picks
        // a broker by its position in this list relies on that order.
        brokers = new ObservableCollection<string>
        {
            "Metatrader 4",
            "Metatrader 5",
            "Binance Test",
            "Binance",
            "IG Markets",
            "Binance Demo",
            "Metaquotes"
        };
        // Built from Language member names through ToString, so each entry can be turned back into
        // its enum value with Enum.Parse, and the text stays the same whatever the UI culture.
        languages = new ObservableCollection<string>
        {
            Language.English.ToString(),
            Language.Chinese.ToString(),
            Language.Dutch.ToString(),
            Language.French.ToString(),
            Language.Russian.ToString()
        };
        // Sixteen choices, "0" to "15", kept as strings to match the string type of the
        // selectedPartialClosureTP fields.
        listPartialClosurePercentage = new ObservableCollection<string> { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15" };
        // These labels are read from UIResources when this line runs, so they follow the culture
        // in effect at construction; a later language change does not update this list or the
        // trend filter lists below.
        priceOptions = new ObservableCollection<string> { UIResources.lblLeftPrice, UIResources.lblMiddlePrice, UIResources.lblRightPrice };
        // Multipliers "1" to "10" as text, so any arithmetic with a chosen value has to parse it
        // first.
        martingaleMultiplierList = new ObservableCollection<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
        maxMartingaleEntriesList = new ObservableCollection<string> { "3", "5", "8", "13" };
        trendFilterModes = new List<string> { UIResources.lblTrendFilterModeBoth, UIResources.lblTrendFilterModeAdx, UIResources.lblTrendFilterModeMacd };
        trendFilterOptions = new List<string> { "M1", "M2", "M4", "M5", "M6" };
        trendFilterTypes = new List<string> { UIResources.lblTrendFilterTypeMt, UIResources.lblTrendFilterTypeTv };
        trendFilterConditions = new List<string> { UIResources.lblTrendFilterCondCross, UIResources.lblTrendFilterCondZero, UIResources.lblTrendFilterCondBoth, UIResources.lblTrendFilterCondHist };
        trendFilterNoDataOptions = new List<string> { UIResources.lblTrendFilterNoDataSkip, UIResources.lblTrendFilterNoDataCopy };
        number02 = 4;
        flag90 = true;
        // Each item carries its TargetDateType in Tag and localized text in Content, so the chosen
        // value comes from Tag and does not depend on the displayed wording. ComboBoxItem is a WPF
        // element tied to the thread that creates it, so these items can only be used from the
        // thread running this constructor.
        targetDateTypes = new ObservableCollection<ComboBoxItem>
        {
            new() { Tag = TargetDateType.Daily, Content = UIResources.EnumDaily },
            new() { Tag = TargetDateType.Weekly, Content = UIResources.EnumWeekly },
            new() { Tag = TargetDateType.Monthly, Content = UIResources.EnumMonthly }
        };
        weekDays = new ObservableCollection<WeekDayItemViewModel>();
        // Runs before the event subscriptions below, so no manager event can reach this instance
        // while its settings are still being loaded.
        ChargeSettings(true);
        HelpText = string.Empty;
        LoadingPremiumVisibility = Visibility.Hidden;
        // These managers are used through static members, so each subscription stores a reference
        // to this instance in a static event.
        MetaTraderManager.ConnectionStateChanged += ChargeBySelectedMetatraderConnectionStatus;
        TelegramBotManager.OnConnectionChanged += SetBotConnectionUI;
        TelegramClientManager.OnConnectionChanged += SetTelegramConnectionUI;
        LicenseManager.OnRegistrationChanged += OnLicenseInfo;
        // Removing before adding keeps one ReloadSettings subscription per instance even if
        // this line runs twice. The static event keeps this instance reachable until the handler
        // is removed.
        SettingsManager.OnNewSettingsLoaded -= ReloadSettings;
        SettingsManager.OnNewSettingsLoaded += ReloadSettings;
        // Initial sync: IsConnected is a bool, so this first call can only pass Connected or
        // Disconnected, never any other MetatraderConnectionState.
        ChargeBySelectedMetatraderConnectionStatus(MetaTraderManager.IsConnected ? MetatraderConnectionState.Connected : MetatraderConnectionState.Disconnected);
        SetTelegramConnectionUI(TelegramClientManager.IsConnected);
        SetBotConnectionUI(TelegramBotManager.IsConnected);
        // Same pattern as the connection handlers: the current registration flag is pushed once so
        // the license display is set without waiting for OnRegistrationChanged.
        OnLicenseInfo(LicenseManager.IsRegistered);
        string label = UIResources.lblCurrentUTC;
        DateTime utcNow = DateTime.UtcNow;
        // Formatted once here and refreshed by nothing in this constructor, so it shows the
        // construction time. ToShortTimeString follows the current culture: at 14:05 UTC it gives
        // "14:05" under a 24-hour culture or "2:05 PM" under en-US, joined directly after the
        // label.
        CurrentUtcTime = label + utcNow.ToShortTimeString();
        // Set last, after every handler has run once with the current state.
        isInitialized = true;
    }

    /// <summary>
    /// Field-like event that stays null until a binding or other listener attaches.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Setters have no equality check: every assignment raises PropertyChanged and calls
    /// SaveCurrentSettings(), even when the value is unchanged.
    /// </summary>
    public string AccountAmount
    {
        get => accountAmount;
        set
        {
            // The field is written before notifying and saving, so both the binding refresh and
            // SaveCurrentSettings read the new value.
            accountAmount = value;
            // The name is a plain string literal; renaming the property without updating it leaves
            // bindings to the new name without notifications.
            OnPropertyChanged("AccountAmount");
            // Called on every assignment, so setting several properties in a row calls
            // SaveCurrentSettings once for each property.
            SaveCurrentSettings();
        }
    }

    public string AccountCurrency
    {
        get => accountCurrency;
        set
        {
            // Same assign, notify, save order as AccountAmount; the currency is stored as free
            // text with no check here.
            accountCurrency = value;
            OnPropertyChanged("AccountCurrency");
            SaveCurrentSettings();
        }
    }

    public bool AdaptBrokerSpread
    {
        get => adaptBrokerSpread;
        set
        {
            // A plain flag; besides the shared notify and save steps, this setter does nothing
            // else with the value.
            adaptBrokerSpread = value;
            OnPropertyChanged("AdaptBrokerSpread");
            SaveCurrentSettings();
        }
    }

    public bool AdaptTradeInPips
    {
        get => adaptTradeInPips;
        set
        {
            // Follows the same pattern: the new flag is stored, announced under its literal name,
            // then saved with the rest of the settings.
            adaptTradeInPips = value;
            OnPropertyChanged("AdaptTradeInPips");
            SaveCurrentSettings();
        }
    }
}
