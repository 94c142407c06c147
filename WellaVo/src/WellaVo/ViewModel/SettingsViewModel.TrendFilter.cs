/*
 * Holds the trend filter, medium-timing and disconnect options of the settings view model as
 * bindable properties. Every setter follows the same path: it stores the value in its backing
 * field, calls SaveCurrentSettings, then raises PropertyChanged so bound views refresh. Because
 * saving comes before notifying, PropertyChanged handlers already see the stored value. Only
 * MetatraderIsConnected is read-only; it has no backing field and reads its state from
 * MetaTraderManager on every access.
 */
using MetatraderApi;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mail;
using System.Threading;
using System.Windows;
using Thread = System.Threading.Thread;

namespace WellaVo.ViewModel;

public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable , WellaVo.Model.Interface.IPremium
{
    #region Field
    /// <summary>
    /// The int index fields start at 0 and the bool fields start at false until a setter assigns
    /// them.
    /// </summary>
    private int _trendFilterModeIndex;
    private int _trendFilterTimeframeIndex;
    /// <summary>
    /// The string fields are null at construction despite the null! marker, so their getters return
    /// null until they are assigned.
    /// </summary>
    private string _trendFilterAdxPeriod = null!;
    private bool _trendFilterRequireDi;
    /// <summary>
    /// The MACD periods, like the ADX period and medium minute values, are kept as raw text;
    /// nothing here parses or range-checks them, so input such as "abc" or "-5" is stored
    /// unchanged.
    /// </summary>
    private string _trendFilterMacdFast = null!;
    private string _trendFilterMacdSlow = null!;
    private string _trendFilterMacdSignal = null!;
    private int _trendFilterMacdTypeIndex;
    private int _trendFilterMacdConditionIndex;
    private bool _trendFilterPendingOrders;
    private int _trendFilterNoDataIndex;
    private string _mediumAfterMin = null!;
    private string _mediumBeforeMin = null!;
    private string _mediumBeforeMinStopper = null!;
    private bool _metatraderDisconnecting;
    #endregion

    #region Property
    public int TrendFilterModeIndex
    {
        get => _trendFilterModeIndex;
        // The setter has no equality check, so assigning 2 when the field already holds 2 still
        // triggers a save and a PropertyChanged event.
        set
        {
            _trendFilterModeIndex = value;
            // The value is written to the field before this call, so SaveCurrentSettings sees the
            // new value.
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterModeIndex));
        }
    }

    public int TrendFilterTimeframeIndex
    {
        get => _trendFilterTimeframeIndex;
        set
        {
            _trendFilterTimeframeIndex = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterTimeframeIndex));
        }
    }

    public string TrendFilterAdxPeriod
    {
        get => _trendFilterAdxPeriod;
        set
        {
            _trendFilterAdxPeriod = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterAdxPeriod));
        }
    }

    public bool TrendFilterRequireDi
    {
        get => _trendFilterRequireDi;
        set
        {
            _trendFilterRequireDi = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterRequireDi));
        }
    }

    public string TrendFilterMacdFast
    {
        get => _trendFilterMacdFast;
        set
        {
            _trendFilterMacdFast = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterMacdFast));
        }
    }

    public string TrendFilterMacdSlow
    {
        get => _trendFilterMacdSlow;
        set
        {
            _trendFilterMacdSlow = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterMacdSlow));
        }
    }

    public string TrendFilterMacdSignal
    {
        get => _trendFilterMacdSignal;
        set
        {
            _trendFilterMacdSignal = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterMacdSignal));
        }
    }

    public int TrendFilterMacdTypeIndex
    {
        get => _trendFilterMacdTypeIndex;
        set
        {
            _trendFilterMacdTypeIndex = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterMacdTypeIndex));
        }
    }

    public int TrendFilterMacdConditionIndex
    {
        get => _trendFilterMacdConditionIndex;
        set
        {
            _trendFilterMacdConditionIndex = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterMacdConditionIndex));
        }
    }

    public bool TrendFilterPendingOrders
    {
        get => _trendFilterPendingOrders;
        set
        {
            _trendFilterPendingOrders = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterPendingOrders));
        }
    }

    public int TrendFilterNoDataIndex
    {
        get => _trendFilterNoDataIndex;
        set
        {
            _trendFilterNoDataIndex = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(TrendFilterNoDataIndex));
        }
    }

    public string MediumAfterMin
    {
        get => _mediumAfterMin;
        set
        {
            _mediumAfterMin = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(MediumAfterMin));
        }
    }

    public string MediumBeforeMin
    {
        get => _mediumBeforeMin;
        set
        {
            _mediumBeforeMin = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(MediumBeforeMin));
        }
    }

    public string MediumBeforeMinStopper
    {
        get => _mediumBeforeMinStopper;
        set
        {
            _mediumBeforeMinStopper = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(MediumBeforeMinStopper));
        }
    }

    public bool MetatraderDisconnecting
    {
        get => _metatraderDisconnecting;
        set
        {
            // Setting this flag only stores it, saves and notifies; the setter makes no connection
            // call itself.
            _metatraderDisconnecting = value;
            SaveCurrentSettings();
            OnPropertyChanged(nameof(MetatraderDisconnecting));
        }
    }

    /// <summary>
    /// No PropertyChanged is raised for this name in this class, so a bound view shows a new
    /// connection state only when something raises a notification for MetatraderIsConnected.
    /// </summary>
    public bool MetatraderIsConnected => MetaTraderManager.IsConnected;
    #endregion
}
