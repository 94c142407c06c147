/*
 * Backs a broker selection view. Setting MetatraderSelected rebuilds MetatraderBroker from the MT4
 * or MT5 broker map, restricted to the one licensed broker for premium users, and then selects the
 * first entry; that selection in turn updates DownloadString and DownloadIsVisible.
 * DownloadMetatraderCommand maps the chosen display name back to a Broker key and looks up the
 * link for the chosen terminal in Const.BrokerDownloadList. It then downloads the installer on a
 * worker thread and runs it, with progress posted to the UI thread. The constructor assigns
 * MetatraderSelected, and that assignment is what fills the list the first time.
 */
using RestClientBotty.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;

namespace WellaVo.ViewModel.Views;

public class SelectBrokerViewModel : INotifyPropertyChanged
{
    private string _brokerNameSelected;
    private bool _downloadEnabled;
    private bool _downloadIsVisible;
    private ICommand _downloadMetatraderCommand;
    private string _downloadString;
    private bool _isIndeterminate;
    private bool _metatraderIsInstalled;
    private string _metatraderSelected;
    private double _percentage;
    private Visibility _progressBarVisibility;

    public SelectBrokerViewModel()
    {
        // Must exist before MetatraderSelected is set below, because that setter clears and
        // refills this list through GetBroker.
        MetatraderBroker = new ObservableCollection<string>();
        MetatraderChoice = new ObservableCollection<string>
        {
            Bot.Resources.UIResources.MtName + " 4",
            Bot.Resources.UIResources.MtName + " 5"
        };

        ProgressBarVisibility = Visibility.Hidden;

        // The saved choice picks the first selection, and every value other than MT4 maps to the
        // "5" entry. This assignment runs GetBroker, so BrokerNameSelected is also set by the end
        // of the constructor.
        MetatraderSelected =
            WellaVo.Settings.SettingsManager.Options.MetaTraderChoice == Metatrader.MT4
                ? Bot.Resources.UIResources.MtName + " 4"
                : Bot.Resources.UIResources.MtName + " 5";

        DownloadIsVisible = true;
        DownloadEnabled = true;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string BrokerNameSelected
    {
        get => _brokerNameSelected;
        set
        {
            // The button is hidden only when the name equals the subDownload resource text.
            // DownloadString is rebuilt on every set; a null name, as when the list is empty,
            // leaves just the prefix and a space.
            DownloadIsVisible = value != Bot.Resources.UIResources.subDownload;
            DownloadString =
                Bot.Resources.UIResources.butDownloadMetatraderFor + " " + value;
            _brokerNameSelected = value;
            OnPropertyChanged();
        }
    }

    public bool DownloadEnabled
    {
        get => _downloadEnabled;
        set
        {
            _downloadEnabled = value;
            OnPropertyChanged();
        }
    }

    public bool DownloadIsVisible
    {
        get => _downloadIsVisible;
        set
        {
            _downloadIsVisible = value;
            OnPropertyChanged();
        }
    }

    public ICommand DownloadMetatraderCommand
    {
        get
        {
            // Created on first read and then reused, so bindings always get the same command
            // instance.
            if (_downloadMetatraderCommand == null)
            {
                _downloadMetatraderCommand = new CommandHandler(DownloadMetatrader);
            }

            return _downloadMetatraderCommand;
        }
    }

    public string DownloadString
    {
        get => _downloadString;
        set
        {
            _downloadString = value;
            OnPropertyChanged();
        }
    }

    public bool IsIndeterminate
    {
        get => _isIndeterminate;
        set
        {
            _isIndeterminate = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<string> MetatraderBroker { get; set; }
    
    public ObservableCollection<string> MetatraderChoice { get; set; }
    
    public bool MetatraderIsInstalled
    {
        get => _metatraderIsInstalled;
        set
        {
            _metatraderIsInstalled = value;
            OnPropertyChanged();
        }
    }

    public string MetatraderSelected
    {
        get => _metatraderSelected;
        set
        {
            _metatraderSelected = value;
            // GetBroker runs before the notification, so when MetatraderSelected is announced the
            // broker list and BrokerNameSelected already match it.
            GetBroker();
            OnPropertyChanged();
        }
    }

    public double Percentage
    {
        get => _percentage;
        set
        {
            _percentage = value;
            OnPropertyChanged();
        }
    }

    public Visibility ProgressBarVisibility
    {
        get => _progressBarVisibility;
        set
        {
            _progressBarVisibility = value;
            OnPropertyChanged();
        }
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private async Task CreateThread()
    {
        ProgressBarVisibility = Visibility.Visible;
        IsIndeterminate = false;
        DownloadEnabled = false;

        // Only the exact "MtName 4" text counts as MT4; every other selection is treated as MT5.
        var metatrader = MetatraderSelected == Bot.Resources.UIResources.MtName + " 4"
            ? Metatrader.MT4
            : Metatrader.MT5;

        // This is a reverse lookup by display name. If no entry matches, FirstOrDefault returns a
        // default pair, and its Key, the enum's default value, is what gets looked up next.
        KeyValuePair<Broker, string> pair = metatrader == Metatrader.MT4
            ? Const.BrokerListMT4Legacy.FirstOrDefault(a => a.Value == BrokerNameSelected)
            : Const.BrokerListMT5Legacy.FirstOrDefault(a => a.Value == BrokerNameSelected);

        // A broker missing from the download table, or a table with no link for this terminal,
        // restores the UI and downloads nothing.
        if (!Const.BrokerDownloadList.TryGetValue(pair.Key, out var brokerDownloadValue))
        {
            DownloadEnabled = true;
            ProgressBarVisibility = Visibility.Hidden;
            return;
        }

        if (!brokerDownloadValue.TryGetValue(metatrader, out var downloadLink))
        {
            DownloadEnabled = true;
            ProgressBarVisibility = Visibility.Hidden;
            return;
        }

        // Runs on the thread pool; DownloadAndInstall catches and logs its own exceptions, so the
        // UI restore after this line still runs.
        await Task.Run(() => DownloadAndInstall(downloadLink));

        DownloadEnabled = true;
        ProgressBarVisibility = Visibility.Hidden;
    }

    private async Task DownloadAndInstall(string downloadLink)
    {
        try
        {
            // Released by the completion callback after it has run on the UI thread;
            // downloadSucceeded is read only after this event is signalled.
            var downloadCompleted = new ManualResetEvent(false);
            var downloadSucceeded = false;
            var tempFolderPath = WellaVo.Settings.SettingsManager.TempFolderPath;
            // The installer path is a fresh random file name in the temp folder with a fixed
            // suffix joined straight onto it, with no separator.
            var installerFilePath = Path.Combine(tempFolderPath,
                string.Concat(Path.GetRandomFileName(), "INSTALLER_SUFFIX"));

            using (var webClient = new WebClient())
            {
                webClient.DownloadProgressChanged += OnDownloadProgressChanged;
                webClient.DownloadFileCompleted += async (sender, e) =>
                {
                    await ThreadManager.InvokeOnMainThreadAsync(() =>
                    {
                        Percentage = 100;
                        IsIndeterminate = true;
                        downloadSucceeded = !e.Cancelled;
                        downloadCompleted.Set();
                    });
                };

                await webClient.DownloadFileTaskAsync(downloadLink, installerFilePath);

                // Waits with no timeout for the completion callback to run on the UI thread.
                downloadCompleted.WaitOne();

                // On success, the installer is started and the worker blocks until it exits. That
                // path returns early, so the temp folder is deleted only when the transfer was
                // cancelled.
                if (downloadSucceeded)
                {
                    Process.Start(installerFilePath).WaitForExit();
                    return;
                }

                Directory.Delete(tempFolderPath, true);
            }
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// Must be async void to match the event signature; each percentage is posted to the UI thread.
    /// </summary>
    private async void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        await ThreadManager.InvokeOnMainThreadAsync(() => Percentage = e.ProgressPercentage);
    }

    /// <summary>
    /// Rebuilds the broker list for the current terminal. A premium licence gets at most one entry,
    /// the licensed broker's name, and only if that broker is in the map; a BrokerPremium with no
    /// case, or a missing key, leaves the list empty. Every other licence gets all of the map's
    /// values in the map's enumeration order.
    /// </summary>
    private void GetBroker()
    {
        MetatraderBroker.Clear();

        if (LicenseManager.IsPremium)
        {
            var brokerList = MetatraderSelected == Bot.Resources.UIResources.MtName + " 4"
                ? Const.BrokerListMT4Legacy
                : Const.BrokerListMT5Legacy;

            switch (LicenseManager.BrokerPremium)
            {
                case BrokerPremium.AdmiralMarkets:
                {
                    if (brokerList.TryGetValue(Broker.AdmiralMarkets, out var item))
                    {
                        MetatraderBroker.Add(item);
                    }

                    break;
                }
                case BrokerPremium.BDSwiss:
                {
                    if (brokerList.TryGetValue(Broker.BDSwiss, out var item))
                    {
                        MetatraderBroker.Add(item);
                    }

                    break;
                }
                case BrokerPremium.VantageFX:
                {
                    if (brokerList.TryGetValue(Broker.VantageFX, out var item))
                    {
                        MetatraderBroker.Add(item);
                    }
                    break;
                }
                // An Axitrader licence is looked up under the AtlasPrime broker key.
                case BrokerPremium.Axitrader:
                {
                    if (brokerList.TryGetValue(Broker.AtlasPrime, out var item))
                    {
                        MetatraderBroker.Add(item);
                    }

                    break;
                }
                case BrokerPremium.FXCM:
                {
                    if (brokerList.TryGetValue(Broker.FXCM, out var item))
                    {
                        MetatraderBroker.Add(item);
                    }

                    break;
                }
                case BrokerPremium.PUPrime:
                {
                    if (brokerList.TryGetValue(Broker.PUPrime, out var item))
                    {
                        MetatraderBroker.Add(item);
                    }

                    break;
                }
            }
        }
        else
        {
            var brokerList = MetatraderSelected == Bot.Resources.UIResources.MtName + " 4"
                ? Const.BrokerListMT4Legacy
                : Const.BrokerListMT5Legacy;

            var methodResults = new List<string>();
        
            methodResults.AddRange(brokerList.Values);
            
            foreach (var value in methodResults)  
            {
                MetatraderBroker.Add(value);
            }
        }

        // Selects the first entry, or null if the list is empty, through the BrokerNameSelected
        // setter, so the download text and button visibility follow every rebuild.
        BrokerNameSelected = MetatraderBroker.FirstOrDefault();
    }
    
    /// <summary>
    /// Wraps CreateThread so CommandHandler can take a plain parameterless action; the task is
    /// awaited here and not returned to the caller.
    /// </summary>
    private async void DownloadMetatrader()
    {
        await CreateThread();
    }
}
