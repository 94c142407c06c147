/*
 * Holds the application's persisted settings as a flat set of public properties. These cover
 * Telegram forwarding, economic-calendar trading windows, risk and "smart" trade features,
 * trend-filter parameters, MetaTrader and cTrader connection data, and license/EULA state. Most
 * defaults appear three times: in a DefaultValue attribute, which only describes a default and
 * assigns nothing, in a property initializer, and again in the constructor. Collection-valued
 * settings use two patterns. Some are lazily created backing fields whose setters ignore null.
 * Others are readonly lists exposed as arrays that are copied on every read and replaced wholesale
 * on write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Telegram;
using WellaVo.ViewModel;
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;
using OpenAPI.Net.Auth;
using RestClientBotty;

namespace WellaVo.Settings;

public class Options
{
    
    /// <summary>
    /// Backing list for ForwardChats. It is readonly and created only in the constructor, so the
    /// same list instance lives as long as the object and only its contents change.
    /// </summary>
    private readonly List<TelegramChat> _forwardChats;

    public bool TelegramSetup { get; set; }

    public string TelegramPhone { get; set; } = null;
    
    /// <summary>
    /// Created on first read of ChannelUpdate rather than in the constructor.
    /// </summary>
    private List<ChannelUpdate> _channelUpdate;

    public List<ChannelUpdate> ChannelUpdate
    {
        // The first read creates an empty list and stores it, so every later read returns that
        // same non-null instance and callers can add to it directly.
        get => _channelUpdate ?? (_channelUpdate = new List<ChannelUpdate>());
        // Assigning null does not clear anything: it keeps the current list, or creates an empty
        // one if none existed yet. For example, a list holding 3 updates still holds 3 after
        // ChannelUpdate = null.
        set => _channelUpdate = value ?? _channelUpdate ?? new List<ChannelUpdate>();
    }

    /// <summary>
    /// True when no forward chat ID, written as a decimal string, begins with "-100". An empty
    /// ForwardChats also yields true. For example, a chat with ID -1001234 makes this false, while
    /// -12345 does not. Each read copies ForwardChats into a new array.
    /// </summary>
    public bool ChatNormalized =>
        ForwardChats.FirstOrDefault(a => a.ChatID.ToString().StartsWith("-100")) == null;

    /// <summary>
    /// Reading returns a new array copied from the backing list, so editing the returned array or
    /// its slots does not change the stored chats. To change them, assign a whole new array.
    /// </summary>
    public TelegramChat[] ForwardChats
    {
        get => _forwardChats.ToArray();
        set
        {
            // Clearing happens before the null check, so assigning null empties the list. This
            // differs from the lazily created properties, where null keeps the old value.
            _forwardChats.Clear();
            if (value == null)
            {
                return;
            }

            _forwardChats.AddRange(value);
        }
    }

    /// <summary>
    /// The DefaultValue attribute only describes the default; the initializer and the constructor
    /// both actually set 10.
    /// </summary>
    [DefaultValue(10)]
    public int GabPipsPendingOrder { get; set; } = 10;
    
    /// <summary>
    /// Lazily created backing field for ManualTradeModel; it stays null until first read or a
    /// non-null assignment.
    /// </summary>
    private ManualTradeModel _manualTradeModel;

    public ManualTradeModel ManualTradeModel
    {
        get => _manualTradeModel ?? (_manualTradeModel = new ManualTradeModel());
        // Same null rule as ChannelUpdate: null keeps the existing model or creates a fresh one,
        // so the getter has nothing to repair later.
        set => _manualTradeModel = value ?? _manualTradeModel ?? new ManualTradeModel();
    }

    public bool AllowTradingByWeekDay { get; set; } = false;
    
    /// <summary>
    /// The six Before/After minute counts all start at 30. Each is set by both its initializer and
    /// the constructor.
    /// </summary>
    [DefaultValue(30)]
    public int AfterEconomicMinHigh { get; set; } = 30;

    [DefaultValue(30)]
    public int AfterEconomicMinMedium { get; set; } = 30;

    [DefaultValue(30)]
    public int AfterEconomicMinLow { get; set; } = 30;

    [DefaultValue(30)]
    public int BeforeEconomicMinHigh { get; set; } = 30;

    [DefaultValue(30)]
    public int BeforeEconomicMinMedium { get; set; } = 30;

    [DefaultValue(30)]
    public int BeforeEconomicMinLow { get; set; } = 30;

    public bool UseLowImpact { get; set; } = false;

    public bool SkipValidation { get; set; }

    public bool UseLowBefore { get; set; } = false;

    public bool UseHighBefore { get; set; } = false;

    public bool UseHighBeforeStopper { get; set; } = false;

    public bool UseHighAfter { get; set; } = false;

    public bool AllowTradingBySchedule { get; set; } = false;

    public bool UseCustomSchedule1 { get; set; }

    public bool UseCustomSchedule2 { get; set; }

    public bool UseSmartCloseAll { get; set; }

    /// <summary>
    /// The two custom time windows are nullable and stay null until assigned. This class performs
    /// no check that a start falls before its end.
    /// </summary>
    public DateTime? StartCustomTime1 { get; set; } = null;

    public DateTime? EndCustomTime1 { get; set; } = null;

    public DateTime? StartCustomTime2 { get; set; } = null;

    public DateTime? EndCustomTime2 { get; set; } = null;

    public bool UseLowBeforeStopper { get; set; }

    public bool UseLowAfter { get; set; } = false;

    public bool UseMediumBefore { get; set; } = false;

    public bool UseMediumBeforeStopper { get; set; }

    public bool UseMediumAfter { get; set; } = false;

    public bool UseMediumImpact { get; set; } = false;

    public bool UseHighImpact { get; set; } = false;

    /// <summary>
    /// The three "Stopper" minute counts also start at 30 and are likewise reset in the
    /// constructor.
    /// </summary>
    [DefaultValue(30)]
    public int BeforeEconomicMinHighStopper { get; set; } = 30;

    [DefaultValue(30)]
    public int BeforeEconomicMinMediumStopper { get; set; } = 30;

    [DefaultValue(30)]
    public int BeforeEconomicMinLowStopper { get; set; } = 30;

    /// <summary>
    /// No initializer and no constructor assignment back this attribute. A new instance therefore
    /// holds the enum's zero value, which matches the attribute only if StopPositiveProfit is that
    /// zero member.
    /// </summary>
    [DefaultValue(StopTradeAction.StopPositiveProfit)]
    public StopTradeAction StopTradeAction { get; set; }

    public bool UseStopTradingWithTarget { get; set; }

    [DefaultValue(TargetDateType.Monthly)]
    public TargetDateType TargetDateType { get; set; } = TargetDateType.Monthly;

    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value, not at TargetDateType's Monthly.
    /// </summary>
    public TargetDateType OldTargetDateType { get; set; }

    [DefaultValue(5)]
    public double TargetWinPercentage { get; set; } = 5;

    [DefaultValue(3)]
    public double TargetLoosePercentage { get; set; } = 3;

    /// <summary>
    /// Unset, this is DateTime.MinValue, and StartTargetBalance is 0.
    /// </summary>
    public DateTime StartTargetDateTime { get; set; }

    public double StartTargetBalance { get; set; }

    /// <summary>
    /// Lazily filled from WeekDayTradingModel.DayOfWeekArray on first read.
    /// </summary>
    private WeekDayTradingModel[] _weekdayTradingArray;

    public WeekDayTradingModel[] WeekdayTradingArray
    {
        get => _weekdayTradingArray ?? (_weekdayTradingArray = WeekDayTradingModel.DayOfWeekArray);
        // Null keeps the current array. Only when nothing is stored yet does it fall back to
        // WeekDayTradingModel.DayOfWeekArray.
        set => _weekdayTradingArray = value ?? _weekdayTradingArray ?? WeekDayTradingModel.DayOfWeekArray;
    }

    /// <summary>
    /// Maps each modification type to a string array. It is built lazily with nine keys (Secure
    /// through SkipTrade), each holding an empty array.
    /// </summary>
    private Dictionary<SmartBottyModificationType, string[]> _customModificatorTypeDictionary;

    public Dictionary<SmartBottyModificationType, string[]> CustomModificatorTypeDictionary
    {
        // The first read builds the nine-key map with empty arrays, so indexing any of those nine
        // types on the default map finds an entry rather than throwing KeyNotFoundException.
        get => _customModificatorTypeDictionary ??
               (_customModificatorTypeDictionary = new Dictionary<SmartBottyModificationType, string[]>
               {
                   {
                       SmartBottyModificationType.Secure,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.SetBreakeven,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.CloseHalf,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.Close,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.CloseAll,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.SetStopLoss,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.SetTakeProfit,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.WordFilter,
                       new string[]
                       {
                       }
                   },
                   {
                       SmartBottyModificationType.SkipTrade,
                       new string[]
                       {
                       }
                   },
               });
        // A non-null dictionary is stored as given, even one missing some of the nine keys. Null
        // keeps the current map, and only builds the same nine-key default when none exists.
        set => _customModificatorTypeDictionary = value ?? _customModificatorTypeDictionary ?? new Dictionary<SmartBottyModificationType, string[]>
        {
            {
                SmartBottyModificationType.Secure,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.SetBreakeven,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.CloseHalf,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.Close,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.CloseAll,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.SetStopLoss,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.SetTakeProfit,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.WordFilter,
                new string[]
                {
                }
            },
            {
                SmartBottyModificationType.SkipTrade,
                new string[]
                {
                }
            },
        };
    }

    /// <summary>
    /// Lazily created list of host entries, with the same get and set rules as ChannelUpdate.
    /// </summary>
    private List<MetatraderApi.Model.BadHostModel> _badHostModel;

    public List<MetatraderApi.Model.BadHostModel> BadHostModel
    {
        get => _badHostModel ?? (_badHostModel = new List<MetatraderApi.Model.BadHostModel>());
        // Null keeps the stored list instead of replacing it.
        set => _badHostModel = value ?? _badHostModel ?? new List<MetatraderApi.Model.BadHostModel>();
    }
    
    public bool OverrideSLPips { get; set; }

    /// <summary>
    /// Starts at 40 pips, set by both the initializer and the constructor.
    /// </summary>
    [DefaultValue(40)]
    public int OverrideSLPipsValue { get; set; } = 40;

    public bool OverrideTPPips { get; set; }

    [DefaultValue(false)]
    public bool AllowTradingFuture { get; set; } = false;

    [DefaultValue(false)]
    public bool UseMartingaleStrategy { get; set; } = false;

    /// <summary>
    /// Stored as float; 1.5f is the initial value from the initializer and the constructor.
    /// </summary>
    [DefaultValue(1.5f)]
    public float SelectedMartingaleMultiplicator { get; set; } = 1.5f;

    [DefaultValue(2)]
    public int SelectedMaximumMartingaleEntries { get; set; } = 2;

    [DefaultValue(40)]
    public int OverrideTPPipsValue { get; set; } = 40;

    /// <summary>
    /// The second and third take-profit overrides start at 0, while OverrideTPPipsValue starts at
    /// 40.
    /// </summary>
    [DefaultValue(0)]
    public int OverrideTP2PipsValue { get; set; } = 0;

    [DefaultValue(0)]
    public int OverrideTP3PipsValue { get; set; } = 0;

    /// <summary>
    /// MinSLSize starts at 20 and MaxSLSize at 50. Nothing in this class keeps the minimum at or
    /// below the maximum when either is changed.
    /// </summary>
    [DefaultValue(20)]
    public int MinSLSize { get; set; } = 20;

    public bool UseMinSLSize { get; set; } = false;

    public bool UseMaxSLSize { get; set; } = false;

    [DefaultValue(50)]
    public int MaxSLSize { get; set; } = 50;

    public bool UseTrendFilter { get; set; }

    /// <summary>
    /// No initializer, so it starts at 0. TrendFilterMacdType and TrendFilterMacdCondition likewise
    /// start at 0.
    /// </summary>
    public int TrendFilterMode { get; set; }

    [DefaultValue(60)]
    public int TrendFilterTimeframe { get; set; } = 60;

    /// <summary>
    /// ADX period 14 and level 30 are the initial values and are repeated in the constructor.
    /// </summary>
    [DefaultValue(14)]
    public int TrendFilterAdxPeriod { get; set; } = 14;

    [DefaultValue(30)]
    public int TrendFilterAdxLevel { get; set; } = 30;

    [DefaultValue(true)]
    public bool TrendFilterRequireDi { get; set; } = true;

    /// <summary>
    /// 12, 26 and 9 are the usual MACD fast, slow and signal periods, and are set again in the
    /// constructor.
    /// </summary>
    [DefaultValue(12)]
    public int TrendFilterMacdFast { get; set; } = 12;

    [DefaultValue(26)]
    public int TrendFilterMacdSlow { get; set; } = 26;

    [DefaultValue(9)]
    public int TrendFilterMacdSignal { get; set; } = 9;

    public int TrendFilterMacdType { get; set; }

    public int TrendFilterMacdCondition { get; set; }

    public bool TrendFilterPendingOrders { get; set; } = false;

    [DefaultValue(true)]
    public bool TrendFilterSkipIfNoData { get; set; } = true;

    /// <summary>
    /// A double starting at 0.01.
    /// </summary>
    [DefaultValue(0.01)]
    public double MontanteLots { get; set; } = 0.01;

    /// <summary>
    /// The five PassionTrading flags all start true, set both here and in the constructor.
    /// </summary>
    [DefaultValue(true)]
    public bool PassionTradingForex { get; set; } = true;

    [DefaultValue(true)]
    public bool PassionTradingIndices { get; set; } = true;

    [DefaultValue(true)]
    public bool PassionTradingGold { get; set; } = true;

    [DefaultValue(true)]
    public bool PassionTradingCrypto { get; set; } = true;

    [DefaultValue(true)]
    public bool PassionTradingMontante { get; set; } = true;

    /// <summary>
    /// The per-TP lot and percentage risks have no initializers, so all six start at 0.
    /// </summary>
    public double RiskLotsTP1 { get; set; }

    public double RiskLotsTP2 { get; set; }

    public double RiskLotsTP3 { get; set; }

    public double RiskPercentageTP1 { get; set; }

    public double RiskPercentageTP2 { get; set; }

    public double RiskPercentageTP3 { get; set; }

    [DefaultValue(true)]
    public bool ShowOnlyChannels { get; set; } = true;

    [DefaultValue(false)]
    public bool AdvancedMode { get; set; } = false;

    [DefaultValue(false)]
    public bool ReloadAliasRaiseGroup { get; set; } = false;

    /// <summary>
    /// Marked Obsolete, yet the constructor still assigns it 50.
    /// </summary>
    [Obsolete]
    [DefaultValue(50)]
    public int SlOpenPips { get; set; } = 50;

    [DefaultValue(false)]
    public bool ReplaceTP3ByLast { get; set; }

    public bool SmartPendingOrders { get; set; }

    public bool TakeSLOpen { get; set; }

    public bool TakeTpOpen { get; set; }

    [DefaultValue(true)]
    public bool DuplicateProtection { get; set; } = true;

    public bool UseSmartRiskyTrade { get; set; }

    /// <summary>
    /// Expiration starts at 30 days. The hours and minutes parts default to 0.
    /// </summary>
    [DefaultValue(30)]
    public int PendingOrderExpirationDays { get; set; } = 30;

    public int PendingOrderExpirationHours { get; set; }

    public int PendingOrderExpirationMinuts { get; set; }

    public bool ReversePriceAction { get; set; }

    /// <summary>
    /// A public field rather than a property, unlike every other setting here, so tools that handle
    /// only properties will not see it.
    /// </summary>
    public bool OneClickingMode;

    /// <summary>
    /// Marked Obsolete; the constructor still assigns it 100.
    /// </summary>
    [Obsolete]
    [DefaultValue(100)]
    public int TpOpenPips { get; set; } = 100;

    /// <summary>
    /// The attribute names Percentage, but there is no initializer or constructor assignment, so
    /// the real starting value is the enum's zero member.
    /// </summary>
    [DefaultValue(TPTradeRisk.Percentage)]
    public TPTradeRisk TradeRiskTP { get; set; }

    /// <summary>
    /// Null until assigned.
    /// </summary>
    public MetatraderPaths MetatraderPath { get; set; }

    [DefaultValue(true)]
    public bool OpenMetatraderWithBotty { get; set; } = true;

    [DefaultValue(true)]
    public bool CloseMetatraderWithBotty { get; set; } = true;

    public bool IsCTrade { get; set; }

    public bool IsCTraderReady { get; set; }

    /// <summary>
    /// The cTrader token and account are both null until assigned.
    /// </summary>
    public Token CTradeToken { get; set; }
    public CTraderAccount CTraderAccount { get; set; }

    public bool MetatraderSetup { get; set; }

    [DefaultValue(true)]
    public bool EnforceMinimumLotSize { get; set; } = true;

    /// <summary>
    /// Starts at 0 and stays 0 until assigned.
    /// </summary>
    public int AccountAmount { get; set; } = 0;

    public AccountCurrency AccountCurrency { get; set; }

    public bool AD876saF__sa { get; set; }

    public bool AdaptBrokerSpread { get; set; }

    public bool AdaptTradeInPips { get; set; }

    [DefaultValue(true)]
    public bool AllowModifySL { get; set; } = true;

    [DefaultValue(true)]
    public bool AllowModifyTP { get; set; } = true;

    public bool AlwaysTakeLastTP { get; set; }

    public bool Autosubmit { get; set; }

    /// <summary>
    /// Null until assigned.
    /// </summary>
    public TelegramBot Bot { get; set; }

    public bool IsBotBan { get; set; }

    public bool NoBotMode { get; set; }

    public string BrokerName { get; set; }

    /// <summary>
    /// Address of the Telegram Bot API server; null means Telegram's own.
    /// </summary>
    public string TelegramBotApiUrl { get; set; } = null;

    /// <summary>
    /// Created eagerly by the initializer. Unlike the lazy properties, assigning null here stores
    /// null.
    /// </summary>
    public DistributionModel Distribution { get; set; } = new DistributionModel();

    public UserInfoModel UserInfo { get; set; } = new UserInfoModel();

    /// <summary>
    /// Backing list for BrokerPairAliasList. It is readonly and created only in the constructor.
    /// </summary>
    private readonly List<BrokerAliasItem> _brokerPairAliasList;

    public BrokerAliasItem[] BrokerPairAliasList
    {
        // Each read sorts a copy by Pair using that type's default comparer and returns a new
        // array, so the order in which items were assigned is not preserved. OrderBy is stable, so
        // entries with equal Pair keep their assigned order.
        get => _brokerPairAliasList.OrderBy(a => a.Pair).ToArray();
        set
        {
            // As with ForwardChats, null empties the list rather than keeping the old entries.
            _brokerPairAliasList.Clear();
            if (value == null)
            {
                return;
            }

            _brokerPairAliasList.AddRange(value);
        }
    }

    public TutorialSteps CurrentTutorialStep { get; set; }

    public bool DivideLotByTpCount { get; set; }

    public bool DividePercentageByTpCount { get; set; }

    public bool DuplicateTrade { get; set; }

    /// <summary>
    /// Starts at 0, set by both the initializer and the constructor.
    /// </summary>
    [DefaultValue(0)]
    public int DuplicateTradeValue { get; set; } = 0;

    /// <summary>
    /// The three EULA backing fields each follow the lazy pattern. A read never returns null, and
    /// assigning null keeps the existing model.
    /// </summary>
    private EULAModel _eula;

    private EULAModel _eulaTpSlOpen;

    private EULAModel _eulaOneClickingMode;

    public EULAModel EULA
    {
        get => _eula ?? (_eula = new EULAModel());
        // Null keeps the current model or creates a new EULAModel if there is none.
        set => _eula = value ?? _eula ?? new EULAModel();
    }

    public EULAModel EULAOneClickingMode
    {
        get => _eulaOneClickingMode ?? (_eulaOneClickingMode = new EULAModel());
        set => _eulaOneClickingMode = value ?? _eulaOneClickingMode ?? new EULAModel();
    }

    public EULAModel EULATpSlOpen
    {
        get => _eulaTpSlOpen ?? (_eulaTpSlOpen = new EULAModel());
        set => _eulaTpSlOpen = value ?? _eulaTpSlOpen ?? new EULAModel();
    }

    /// <summary>
    /// Starts true; nothing in this class sets it to false.
    /// </summary>
    [DefaultValue(true)]
    public bool FirstLaunch { get; set; } = true;

    [DefaultValue(false)]
    public bool ShouldUpdadeMetatrader { get; set; } = false;

    [DefaultValue(false)]
    public bool ShouldSetMinLots { get; set; } = false;

    /// <summary>
    /// No initializer, so it starts at the enum's zero value.
    /// </summary>
    public Language LocalizationLanguage { get; set; }

    [DefaultValue(10)]
    public int MaxTradeCount { get; set; } = 10;

    /// <summary>
    /// No initializer or constructor assignment backs this attribute; the starting value is the
    /// enum's zero member.
    /// </summary>
    [DefaultValue(Metatrader.MT4)]
    public Metatrader MetaTraderChoice { get; set; }

    public bool OverrideBalance { get; set; }

    public bool IsMetatraderLegacy { get; set; }

    public bool LegacyEnabled { get; set; }

    public bool MetatraderLegacyRestarted { get; set; }

    public bool NotInsertComment { get; set; }

    public bool VtMarketServerWorkaround { get; set; }

    /// <summary>
    /// Backing list for PairModelList. It is readonly and created only in the constructor.
    /// </summary>
    private readonly List<PairModel> _pairModelList;

    public PairModel[] PairModelList
    {
        // Each read returns a new array ordered by Symbol, independent of the order it was
        // assigned in.
        get => _pairModelList.OrderBy(p => p.Symbol).ToArray();
        set
        {
            // Assigning null leaves the list empty.
            _pairModelList.Clear();
            if (value == null)
            {
                return;
            }

            _pairModelList.AddRange(value);
        }
    }

    /// <summary>
    /// Lazily created calendar list. Null assignments keep the existing entries.
    /// </summary>
    private List<EconomicCalendarModel> _economicCalendarList;

    public List<EconomicCalendarModel> EconomicCalendarList
    {
        get => _economicCalendarList ?? (_economicCalendarList = new List<EconomicCalendarModel>());
        set => _economicCalendarList = value ?? _economicCalendarList ?? new List<EconomicCalendarModel>();
    }

    /// <summary>
    /// Null until assigned.
    /// </summary>
    public DateTime? LastCheckEconomicCalendar { get; set; }

    /// <summary>
    /// The general and per-TP partial closure values all start at 25.
    /// </summary>
    [DefaultValue(25)]
    public int PartialClosure { get; set; } = 25;

    [DefaultValue(25)]
    public int PartialClosureTP1 { get; set; } = 25;

    [DefaultValue(25)]
    public int PartialClosureTP2 { get; set; } = 25;

    [DefaultValue(25)]
    public int PartialClosureTP3 { get; set; } = 25;

    /// <summary>
    /// These are doubles: 3, 1.5 and 0.01 are their initial values, repeated in the constructor.
    /// </summary>
    [DefaultValue(3)]
    public double RiskPercentage { get; set; } = 3;

    [DefaultValue(1.5)]
    public double RiskyTradePercentageRisk { get; set; } = 1.5;

    [DefaultValue(0.01)]
    public double RiskPercentageLots { get; set; } = 0.01;

    public bool SendTP1 { get; set; }

    public bool SendTP2 { get; set; }

    public bool SendTP3 { get; set; }

    [DefaultValue(5)]
    public int Slippage { get; set; } = 5;

    [DefaultValue(50)]
    public int SmartEntry { get; set; } = 50;

    [DefaultValue(20)]
    public int SmartPips { get; set; } = 20;

    [DefaultValue(2)]
    public int SmartShiftValue { get; set; } = 2;

    [DefaultValue(15)]
    public int SmartSLValue { get; set; } = 15;

    [DefaultValue(5)]
    public int SmartTrailingStopValue { get; set; } = 5;

    public string TelephoneCountryNumberTelegram { get; set; }

    public string TelephoneCountryTelegram { get; set; }

    public string TelephoneNumberTelegram { get; set; }

    /// <summary>
    /// Unlike TradeRiskTP, this one gets an explicit initializer, so its starting value matches the
    /// attribute.
    /// </summary>
    [DefaultValue(MainTradeRisk.Percentage)]
    public MainTradeRisk TradeRisk { get; set; } = MainTradeRisk.Percentage;

    public bool TutorialPending { get; set; }

    public bool UseMaxTradeCount { get; set; }

    public bool UsePartialClosure { get; set; }

    public bool UsePartialClosureSmartPips { get; set; }

    public bool UsePartialClosureSmartEntry { get; set; }

    public bool UsePartialClosureSmartSecure { get; set; }

    /// <summary>
    /// Both this initializer and the constructor create a LicenseModel, so each new Options builds
    /// two and keeps the second.
    /// </summary>
    public LicenseModel UserIdentity { get; set; } = new LicenseModel();

    public bool UserSmartClose { get; set; }


    public bool UseSmartCloseHalf { get; set; }

    [DefaultValue(50)]
    public int SmartCloseHalfPercentage { get; set; } = 50;

    public bool UseSmartEntry { get; set; }

    /// <summary>
    /// The attribute names Pips, but nothing assigns it, so it starts at the enum's zero member.
    /// </summary>
    [DefaultValue(SmartEntryType.Pips)]
    public SmartEntryType SmartEntryType { get; set; }

    public bool UseSmartLaunch { get; set; }

    [DefaultValue(100)]
    public int SmartLaunchPercentage { get; set; } = 100;

    [DefaultValue(true)]
    public bool UseSmartNotification { get; set; } = true;

    public bool AllowSmartEdit { get; set; }

    public bool UseSmartPips { get; set; }

    public bool UseSmartSecurise { get; set; }

    public bool UseSmartBreakeven { get; set; }

    public bool UseSmartShift { get; set; }

    [DefaultValue(false)]
    public bool UseSmartSL { get; set; }

    public bool UseSmartTPMultiple { get; set; }

    /// <summary>
    /// Neither activation setting is assigned in code here; both start at SmartTPActivation's zero
    /// member.
    /// </summary>
    [DefaultValue(SmartTPActivation.WhenTP1Hit)]
    public SmartTPActivation SmartTPMultipleActivation { get; set; }

    public bool UseSmartTPUnique { get; set; }

    [DefaultValue(SmartTPActivation.WhenTP1Hit)]
    public SmartTPActivation SmartTPUniqueActivation { get; set; }

    public bool UseSmartTrailingStop { get; set; }

    public bool UseUniqueTradePerPair { get; set; }

    public bool UseWhenTpIsHit { get; set; }

    public bool UseUniqueBreakeven { get; set; }

    public bool IntelliSpread { get; set; }

    public bool DynamicBreakeven { get; set; }

    /// <summary>
    /// Likewise starts at the enum's zero member, whatever the attribute says.
    /// </summary>
    [DefaultValue(PriceRangeSelection.LeftPrice)]
    public PriceRangeSelection PriceRangeSelection { get; set; }

    [Obsolete]
    public bool AdvancedModeAlias { get; set; }

    [DefaultValue(true)]
    public bool LogToFileEnabled { get; set; } = true;
    /// <summary>
    /// Connection fields start empty: user 0, and server, company and host array all null.
    /// </summary>
    public long MetatraderUser { get; set; } = 0;
    public string MetatraderServer { get; set; } = null;
    public string MetatraderCompany { get; set; } = null;
    public string[] MetatraderHosts { get; set; } = null;
    /// <summary>
    /// Starts at 443, set by both the initializer and the constructor.
    /// </summary>
    [DefaultValue(443)]
    public int MetatraderPort { get; set; } = 443;
    public bool UpgradeMetatraderDone { get; set; } = false;

    /// <summary>
    /// ReconnectCount and ExtendedRetryCycle start at 0, and NextRetryTime stays null until
    /// assigned.
    /// </summary>
    [DefaultValue(0)]
    public int ReconnectCount { get; set; } = 0;

    [DefaultValue(0)]
    public int ExtendedRetryCycle { get; set; } = 0;

    public DateTime? NextRetryTime { get; set; } = null;


    /// <summary>
    /// Property initializers run before this body, so most assignments here repeat values already
    /// set. Changing a default therefore means editing the attribute, the initializer and this line
    /// together to keep them in step. This body is also the only place the three readonly lists are
    /// created, so ForwardChats, BrokerPairAliasList, PairModelList and ChatNormalized all rely on
    /// it having run.
    /// </summary>
    public Options()
    {
        _forwardChats = new List<TelegramChat>();
        GabPipsPendingOrder = 10;
        AfterEconomicMinHigh = 30;
        AfterEconomicMinMedium = 30;
        AfterEconomicMinLow = 30;
        BeforeEconomicMinHigh = 30;
        BeforeEconomicMinMedium = 30;
        BeforeEconomicMinLow = 30;
        BeforeEconomicMinHighStopper = 30;
        BeforeEconomicMinMediumStopper = 30;
        BeforeEconomicMinLowStopper = 30;
        TargetDateType = TargetDateType.Monthly;
        TargetWinPercentage = 5;
        TargetLoosePercentage = 3;
        OverrideSLPipsValue = 40;
        SelectedMartingaleMultiplicator = 1.5f;
        SelectedMaximumMartingaleEntries = 2;
        OverrideTPPipsValue = 40;
        OverrideTP2PipsValue = 0;
        OverrideTP3PipsValue = 0;
        MinSLSize = 20;
        MaxSLSize = 50;
        TrendFilterTimeframe = 60;
        TrendFilterAdxPeriod = 14;
        TrendFilterAdxLevel = 30;
        TrendFilterRequireDi = true;
        TrendFilterMacdFast = 12;
        TrendFilterMacdSlow = 26;
        TrendFilterMacdSignal = 9;
        TrendFilterSkipIfNoData = true;
        MontanteLots = 0.01;
        PassionTradingForex = true;
        PassionTradingIndices = true;
        PassionTradingGold = true;
        PassionTradingCrypto = true;
        PassionTradingMontante = true;
        ShowOnlyChannels = true;
        SlOpenPips = 50;
        DuplicateProtection = true;
        PendingOrderExpirationDays = 30;
        TpOpenPips = 100;
        OpenMetatraderWithBotty = true;
        CloseMetatraderWithBotty = true;
        EnforceMinimumLotSize = true;
        // The alias and pair lists are created here, after the forward-chat list, using
        // target-typed new.
        _brokerPairAliasList = new();
        _pairModelList = new();
        AllowModifySL = true;
        AllowModifyTP = true;
        FirstLaunch = true;
        MaxTradeCount = 10;
        PartialClosure = 25;
        PartialClosureTP1 = 25;
        PartialClosureTP2 = 25;
        PartialClosureTP3 = 25;
        RiskPercentage = 3;
        RiskyTradePercentageRisk = 1.5;
        RiskPercentageLots = 0.01;
        Slippage = 5;
        SmartEntry = 50;
        SmartPips = 20;
        SmartShiftValue = 2;
        SmartSLValue = 15;
        SmartTrailingStopValue = 5;
        TradeRisk = MainTradeRisk.Percentage;
        UserIdentity = new LicenseModel();
        SmartCloseHalfPercentage = 50;
        SmartLaunchPercentage = 100;
        UseSmartNotification = true;
        LogToFileEnabled = true;
        MetatraderPort = 443;
    }
}
