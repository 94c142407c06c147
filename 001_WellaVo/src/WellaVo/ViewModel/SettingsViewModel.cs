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
    /// Static fields are shared by every SettingsViewModel instance, not kept per screen.
    /// </summary>
    private static bool isInitialized;
    private bool staticFlag;
    private static string staticText;
    /// <summary>
    /// Public fields; WPF binding resolves only properties. Writing one of these fields directly
    /// raises no PropertyChanged.
    /// </summary>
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
    private string accountAmount;
    private string accountCurrency;
    private bool adaptBrokerSpread;
    private bool adaptTradeInPips;
    private bool flag01;
    private bool flag02;
    private bool flag03;
    private bool flag04;
    private bool flag05;
    private bool flag06;
    private bool flag07;
    private bool flag08;
    private string text01;
    private Brush brush01;
    private string text02;
    private Visibility visibility01;
    private ICommand command01;
    private ICommand command02;
    private ICommand command03;
    private string text03;
    private Brush brush02;
    private string text04;
    private Brush brush03;
    private string text05;
    private Brush brush04;
    private ICommand command04;
    private ICommand command05;
    private ICommand command06;
    private IDialogCoordinator dialogCoordinator;
    private ICommand command07;
    private ICommand command08;
    private ICommand command09;
    private bool flag09;
    private bool flag10;
    private string text06;
    private ICommand command10;
    private ICommand command11;
    private ICommand command12;
    private ICommand command13;
    private ICommand command14;
    private ICommand command15;
    private ICommand command16;
    private ICommand command17;
    private ICommand command18;
    private ICommand command19;
    private DateTime date01;
    private DateTime date02;
    private ICommand command20;
    private ICommand command21;
    private string text07;
    private ICommand command22;
    private string text08;
    private string text09;
    private string text10;
    private ICommand command23;
    private bool flag11;
    private string text11;
    private bool flag12;
    private Brush brush05;
    private string text12;
    private ImageSource imageSource;
    private Visibility visibility02;
    private string text13;
    private string text14;
    private string text15;
    private string text16;
    private MainTradeRisk mainTradeRisk;
    private string text17;
    private string text18;
    private bool flag13;
    private string text19;
    private string text20;
    private string text21;
    private string text22;
    private bool flag14;
    private string text23;
    private bool flag15;
    private bool flag16;
    private string text24;
    private string text25;
    private string text26;
    private string text27;
    private string text28;
    private string text29;
    private string text30;
    private ICommand command24;
    private ICommand command25;
    private ICommand command26;
    private bool flag17;
    private string text31;
    private string text32;
    private string text33;
    private string text34;
    private string text35;
    private string text36;
    private string text37;
    private string text38;
    private ComboBoxItem selectedComboBoxItem;
    private bool flag18;
    private bool flag19;
    private bool flag20;
    private string text39;
    private bool flag21;
    private bool flag22;
    private string text40;
    private string text41;
    private string text42;
    private string text43;
    private string text44;
    private DateTime date03;
    private DateTime date04;
    private ICommand command27;
    private bool flag23;
    private bool flag24;
    private bool flag25;
    private bool flag26;
    private bool flag27;
    private string text45;
    private string text46;
    private Visibility visibility03;
    private Visibility visibility04;
    private Visibility visibility05;
    private ICommand command28;
    private Visibility visibility06;
    private Visibility visibility07;
    private bool flag28;
    private ICommand command29;
    private Visibility visibility08;
    private bool flag29;
    private bool flag30;
    private bool flag31;
    private bool flag32;
    private bool flag33;
    private bool flag34;
    private bool flag35;
    private bool flag36;
    private bool flag37;
    private bool flag38;
    private bool flag39;
    private bool flag40;
    private bool flag41;
    private bool flag42;
    private bool flag43;
    private bool flag44;
    private bool flag45;
    private bool flag46;
    private bool flag47;
    private bool flag48;
    private bool flag49;
    private bool flag50;
    private bool flag51;
    private bool flag52;
    private bool flag53;
    private bool flag54;
    private bool flag55;
    private bool flag56;
    private bool flag57;
    private bool flag58;
    private bool flag59;
    private bool flag60;
    private bool flag61;
    private bool flag62;
    private bool flag63;
    private bool flag64;
    private bool flag65;
    private bool flag66;
    private bool flag67;
    private bool flag68;
    private bool flag69;
    private bool flag70;
    private bool flag71;
    private bool flag72;
    private bool flag73;
    private bool flag74;
    private bool flag75;
    private bool flag76;
    private bool flag77;
    private bool flag78;
    private bool flag79;
    private bool flag80;
    private bool flag81;
    private bool flag82;
    private string text47;
    private Visibility visibility09;
    private bool flag83;
    private string text48;
    private bool flag84;
    private bool flag85;
    private bool flag86;
    private bool flag87;
    private bool flag88;
    private bool flag89;
    private ICommand command30;
    private ObservableCollection<TelegramChatLinkViewModel> telegramChatLinks;
    private ObservableCollection<string> brokers;
    private ObservableCollection<string> languages;
    private ObservableCollection<string> options1;
    private ObservableCollection<string> priceOptions;
    private ObservableCollection<string> options2;
    private ObservableCollection<string> options3;

    /// <summary>
    /// Listed from shortest to longest timeframe as int values of TrendFilterTimeframe. readonly
    /// fixes only the array reference; its entries can still be assigned.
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
    /// Filled once in the constructor. List&lt;T&gt; raises no change notifications, so items added
    /// later do not show in a bound view.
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
    private Visibility visibility10;
    private string text53;
    private Visibility visibility11;
    private ObservableCollection<WeekDayItemViewModel> weekDays;

    /// <summary>
    /// Builds the choice lists, loads the trade-risk settings, attaches the manager events and then
    /// pushes the current link and licence state once, so a new screen starts in step with the
    /// managers.
    /// </summary>
    public SettingsViewModel()
    {
        telegramChatLinks = new ObservableCollection<TelegramChatLinkViewModel>();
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
        // Enum names are used as the display text, e.g. "English", so each entry matches a
        // Language member name exactly.
        languages = new ObservableCollection<string>
        {
            Language.English.ToString(),
            Language.Chinese.ToString(),
            Language.Dutch.ToString(),
            Language.French.ToString(),
            Language.Russian.ToString()
        };
        // Sixteen entries, "0" to "15", held as text rather than numbers.
        options1 = new ObservableCollection<string> { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15" };
        priceOptions = new ObservableCollection<string> { UIResources.lblLeftPrice, UIResources.lblMiddlePrice, UIResources.lblRightPrice };
        options2 = new ObservableCollection<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
        options3 = new ObservableCollection<string> { "3", "5", "8", "13" };
        trendFilterModes = new List<string> { UIResources.lblTrendFilterModeBoth, UIResources.lblTrendFilterModeAdx, UIResources.lblTrendFilterModeMacd };
        // Holds five short timeframes only and is kept separate from TrendFilterTimeframes.
        trendFilterOptions = new List<string> { "M1", "M2", "M4", "M5", "M6" };
        trendFilterTypes = new List<string> { UIResources.lblTrendFilterTypeMt, UIResources.lblTrendFilterTypeTv };
        trendFilterConditions = new List<string> { UIResources.lblTrendFilterCondCross, UIResources.lblTrendFilterCondZero, UIResources.lblTrendFilterCondBoth, UIResources.lblTrendFilterCondHist };
        trendFilterNoDataOptions = new List<string> { UIResources.lblTrendFilterNoDataSkip, UIResources.lblTrendFilterNoDataCopy };
        number02 = 4;
        flag90 = true;
        // Each item carries the TargetDateType value in Tag and the localised text in Content, so
        // the text can change with the UI language while Tag stays the same.
        targetDateTypes = new ObservableCollection<ComboBoxItem>
        {
            new() { Tag = TargetDateType.Daily, Content = UIResources.EnumDaily },
            new() { Tag = TargetDateType.Weekly, Content = UIResources.EnumWeekly },
            new() { Tag = TargetDateType.Monthly, Content = UIResources.EnumMonthly }
        };
        weekDays = new ObservableCollection<WeekDayItemViewModel>();
        // Runs before any manager event is attached below.
        ChargeSettings(true);
        HelpText = string.Empty;
        // Hidden, unlike Collapsed, keeps the element's layout space while it is not shown.
        LoadingPremiumVisibility = Visibility.Hidden;
        // These static events hold a reference to this instance for as long as the handler stays
        // attached.
        MetaTraderManager.ConnectionStateChanged += ChargeBySelectedMetatraderConnectionStatus;
        TelegramBotManager.OnConnectionChanged += SetBotConnectionUI;
        TelegramClientManager.OnConnectionChanged += SetTelegramConnectionUI;
        LicenseManager.OnRegistrationChanged += OnLicenseInfo;
        // Removing before adding keeps one ReloadSettings subscription per instance even if
        // this line runs twice. The static event keeps this instance reachable until the handler
        // is removed.
        SettingsManager.OnNewSettingsLoaded -= ReloadSettings;
        SettingsManager.OnNewSettingsLoaded += ReloadSettings;
        // The handlers are called once by hand with the present state, so the view does not wait
        // for the next change event to show it.
        ChargeBySelectedMetatraderConnectionStatus(MetaTraderManager.IsConnected ? MetatraderConnectionState.Connected : MetatraderConnectionState.Disconnected);
        SetTelegramConnectionUI(TelegramClientManager.IsConnected);
        SetBotConnectionUI(TelegramBotManager.IsConnected);
        OnLicenseInfo(LicenseManager.IsRegistered);
        string label = UIResources.lblCurrentUTC;
        DateTime utcNow = DateTime.UtcNow;
        // Computed once here, e.g. label + "14:05". ToShortTimeString follows the current culture,
        // so the format can differ between machines.
        CurrentUtcTime = label + utcNow.ToShortTimeString();
        // Static, so it is shared by every instance and set only after the first constructor has
        // got through every step above; it stays true for later instances.
        isInitialized = true;
    }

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
            accountAmount = value;
            // The string has to match the property name exactly, or bound views will not refresh.
            OnPropertyChanged("AccountAmount");
            SaveCurrentSettings();
        }
    }

    public string AccountCurrency
    {
        get => accountCurrency;
        set
        {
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
            adaptTradeInPips = value;
            OnPropertyChanged("AdaptTradeInPips");
            SaveCurrentSettings();
        }
    }
}
