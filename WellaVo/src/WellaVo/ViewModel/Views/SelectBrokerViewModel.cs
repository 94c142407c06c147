/*
 * Backs the broker selection view. MetatraderSelected picks MT4 or MT5, and its setter refills
 * MetatraderBroker through LoadBrokerToDropDown and selects the first broker, which sets the
 * download button's text and visibility. DownloadMetatraderCommand turns the selected display name
 * back into a Broker key and looks up that broker's installer address for the chosen terminal in
 * Const.BrokerDownloadList. It downloads the installer to the temp folder on a worker thread,
 * reporting progress to the UI thread through ThreadManager, then runs it and waits for it to
 * exit. DownloadEnabled and ProgressBarVisibility are set around the whole download, so the button
 * stays disabled while one is running.
 */
using WellaVo.Command;
using WellaVo.Managers;
using LicenseManager = WellaVo.Managers.LicenseManager;
using WellaVo.Settings;
using WellaVo.Utils;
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

namespace WellaVo.ViewModel.Views
{
    public class SelectBrokerViewModel : INotifyPropertyChanged
    {
        private string _brokerNameSelected;
        private double _percentage;
        private Visibility _progressBarVisibility;
        /// <summary>
        /// Declared as a private auto-property rather than a field; DownloadEnabled reads and
        /// writes it like any backing field.
        /// </summary>
        private bool _downloadEnabled { get; set; }

        private bool _downloadIsVisible;
        private ObservableCollection<string> _metatraderBroker;
        private string _metatraderSelected;
        private ObservableCollection<string> _metatraderChoice;
        private ICommand _downloadMetatraderCommand;

        private string _download;
        private bool _isIndeterminate;

        private bool _metatraderInstalled;
        public event PropertyChangedEventHandler? PropertyChanged;

        public SelectBrokerViewModel()
        {
            // Created before MetatraderSelected is assigned below, because that setter clears and
            // refills this collection.
            _metatraderBroker = new();
            // Mt5 is listed first in the terminal choices.
            _metatraderChoice = new()
            {
                Const.Mt5,
                Const.Mt4
            };
            ProgressBarVisibility = Visibility.Hidden;

            // Any saved choice other than MT5 starts on Mt4. This assignment runs
            // LoadBrokerToDropDown, so the broker list and BrokerNameSelected are filled by the
            // end of the constructor.
            MetatraderSelected = SettingsManager.Options.MetaTraderChoice is Model.Enums.Metatrader.MT5 ? Const.Mt5 : Const.Mt4;

            DownloadIsVisible = true;
            DownloadEnabled = true;
        }

        public string BrokerNameSelected
        {
            get => _brokerNameSelected;
            set
            {
                // The button is hidden only when the name equals Const.Custom. DownloadString is
                // rebuilt on every set, e.g. a name X gives the resource text followed by ": X",
                // and a null selection leaves the text followed by ": ".
                DownloadIsVisible = value != Const.Custom;
                DownloadString = Bot.Resources.UIResources.butDownloadMetatraderFor + ": " + value;
                _brokerNameSelected = value;
                // Every setter in this class passes nameof explicitly, so OnPropertyChanged's
                // CallerMemberName default is never used here.
                OnPropertyChanged(nameof(BrokerNameSelected));
            }
        }

        public bool DownloadEnabled
        {
            get => _downloadEnabled;
            set
            {
                _downloadEnabled = value;
                OnPropertyChanged(nameof(DownloadEnabled));
            }
        }

        public bool DownloadIsVisible
        {
            get => _downloadIsVisible;
            set
            {
                _downloadIsVisible = value;
                OnPropertyChanged(nameof(DownloadIsVisible));
            }
        }

        public ICommand DownloadMetatraderCommand
        {
            get
            {
                // Created on first read with ??= and then reused for every later read.
                return _downloadMetatraderCommand ??= new CommandHandler(StartDownload);
            }
        }

        public string DownloadString
        {
            get => _download;
            set
            {
                _download = value;
                OnPropertyChanged(nameof(DownloadString));
            }
        }

        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                _isIndeterminate = value;
                OnPropertyChanged(nameof(IsIndeterminate));
            }
        }

        /// <summary>
        /// This property raises no change notification of its own. The view gets updates from the
        /// ObservableCollection's events, because LoadBrokerToDropDown clears and refills this same
        /// instance instead of replacing it.
        /// </summary>
        public ObservableCollection<string> MetatraderBroker
        {
            get => _metatraderBroker;
            set => _metatraderBroker = value;
        }

        public ObservableCollection<string> MetatraderChoice
        {
            get => _metatraderChoice;
            set => _metatraderChoice = value;
        }

        public bool MetatraderIsInstalled
        {
            get => _metatraderInstalled;
            set
            {
                _metatraderInstalled = value;
                OnPropertyChanged(nameof(MetatraderIsInstalled));
            }
        }

        public string MetatraderSelected
        {
            get => _metatraderSelected;
            set
            {
                _metatraderSelected = value;
                // The list is rebuilt before MetatraderSelected is announced, so handlers of that
                // notification already see the matching brokers and selection.
                LoadBrokerToDropDown();
                OnPropertyChanged(nameof(MetatraderSelected));
            }
        }

        public double Percentage
        {
            get => _percentage;
            set
            {
                _percentage = value;
                OnPropertyChanged(nameof(Percentage));
            }
        }

        public Visibility ProgressBarVisibility
        {
            get => _progressBarVisibility;
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Disables the button and shows a percentage bar, resolves the installer address, and
        /// downloads and runs the installer on a worker thread. The restore at the end runs on
        /// every path, including a missing broker or address, because the worker catches its own
        /// exceptions.
        /// </summary>
        private async Task DownloadMetatrader()
        {
            ProgressBarVisibility = Visibility.Visible;
            IsIndeterminate = false;
            DownloadEnabled = false;
            // Only the exact Const.Mt5 text counts as MT5; every other value is treated as MT4.
            Model.Enums.Metatrader metaTrader = MetatraderSelected == Const.Mt5 ? Model.Enums.Metatrader.MT5 : Model.Enums.Metatrader.MT4;

            // This is a reverse lookup by display name in the chosen terminal's map. If nothing
            // matches, FirstOrDefault yields a default pair, and with it the enum's default Broker
            // value.
            Model.Enums.Broker brokerName = MetatraderSelected == Const.Mt5 ?
            Const.BrokerListMT5Legacy.FirstOrDefault(a => a.Value == BrokerNameSelected).Key :
            Const.BrokerListMT4Legacy.FirstOrDefault(a => a.Value == BrokerNameSelected).Key;

            // The table is two-level: broker to a map from terminal to installer address. If
            // either key is missing, nothing is downloaded and control goes straight to the UI
            // restore.
            if (Const.BrokerDownloadList.TryGetValue(brokerName, out var addresses))
            {
                string broker;
                if (addresses.TryGetValue(metaTrader, out broker))
                {
                    await Task.Run(async () =>
                    {
                        try
                        {
                            bool downloadSucceeded = false;
                            // Released by the completion callback once it has run on the UI
                            // thread; downloadSucceeded is read only after this event is
                            // signalled.
                            ManualResetEvent resetEvent = new(false);

                            string temppath = SettingsManager.TempFolderPath;
                            string randomfileName = Path.GetRandomFileName();

                            // The target is a random file name with .exe added, e.g. ab12cd34.ef5
                            // becomes ab12cd34.ef5.exe in the temp folder.
                            string tempMt4ExePath = Path.Combine(temppath, $"{randomfileName}.exe");
                            // These local handlers capture the view model, the flag and the event,
                            // and both post their work to the UI thread before touching bound
                            // properties.
                            async void WebClient_DownloadFileCompleted(object? sender, AsyncCompletedEventArgs e)
                            {
                                await ThreadManager.InvokeOnMainThreadAsync(() =>
                                {
                                    this.Percentage = 100;
                                    this.IsIndeterminate = true;
                                    // Only a cancelled transfer counts as failure; Percentage 100
                                    // with IsIndeterminate true turns the bar into a busy
                                    // animation while the installer runs.
                                    downloadSucceeded = !e.Cancelled;
                                    resetEvent.Set();
                                });
                            }

                            async void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
                            {
                                await ThreadManager.InvokeOnMainThreadAsync(() => { this.Percentage = e.ProgressPercentage; });
                            }

                            using WebClient webclient = new();

                            webclient.DownloadProgressChanged += DownloadProgressChanged;
                            webclient.DownloadFileCompleted += WebClient_DownloadFileCompleted;

                            // The completion event can arrive after this await returns, which is
                            // why the flag is read only after the wait below.
                            await webclient.DownloadFileTaskAsync(broker, tempMt4ExePath);
                            // Waits up to ten minutes; after a timeout, downloadSucceeded is still
                            // false, so the installer is not run and the temp folder is deleted.
                            resetEvent.WaitOne(TimeSpan.FromMinutes(10));
                            if (downloadSucceeded)
                            {
                                // Blocks the worker until the installer exits, and the UI stays in
                                // its downloading state until then. On this path the temp folder
                                // is kept.
                                var startProcess = Process.Start(tempMt4ExePath);
                                startProcess.WaitForExit();
                            }
                            else
                            {
                                // Deletes the entire temp folder recursively, not only the
                                // downloaded file.
                                Directory.Delete(temppath, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex);
                        }
                    });
                }
            }

            DownloadEnabled = true;
            ProgressBarVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Wraps DownloadMetatrader so CommandHandler can take a parameterless action; the task is
        /// awaited here and not returned.
        /// </summary>
        private async void StartDownload()
        {
            await DownloadMetatrader();
        }

        /// <summary>
        /// Rebuilds MetatraderBroker for the current terminal. A premium licence gets at most the
        /// one licensed broker from the MT4 or MT5 map; any other licence gets every display name
        /// in that map. A BrokerPremium value with no case, or a broker missing from the map,
        /// leaves the list empty, and BrokerNameSelected then becomes null.
        /// </summary>
        private void LoadBrokerToDropDown()
        {
            MetatraderBroker.Clear();
            if (LicenseManager.IsPremium)
            {
                // Only the exact Const.Mt4 text picks the MT4 map here, while DownloadMetatrader
                // treats only Const.Mt5 as MT5. For the two entries in MetatraderChoice, both
                // tests agree.
                if (MetatraderSelected == Const.Mt4)
                {
                    switch (LicenseManager.BrokerPremium)
                    {
                        case RestClientBotty.Enums.BrokerPremium.AdmiralMarkets:
                            if (Const.BrokerListMT4Legacy.TryGetValue(Model.Enums.Broker.ADMIRAL_MARKETS, out string admiralBroker))
                                MetatraderBroker.Add(admiralBroker);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.BDSwiss:
                            if (Const.BrokerListMT4Legacy.TryGetValue(Model.Enums.Broker.BdSwiss, out string bdSwiss))
                                MetatraderBroker.Add(bdSwiss);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.VantageFX:
                            if (Const.BrokerListMT4Legacy.TryGetValue(Model.Enums.Broker.Vantage, out string vantage))
                                MetatraderBroker.Add(vantage);
                            break;

                        // An Axitrader licence is looked up under the AXI_AM_LLC key, and an FXCM
                        // licence under FXCM_EUROPE.
                        case RestClientBotty.Enums.BrokerPremium.Axitrader:
                            if (Const.BrokerListMT4Legacy.TryGetValue(Model.Enums.Broker.AXI_AM_LLC, out string axitrader))
                                MetatraderBroker.Add(axitrader);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.FXCM:
                            if (Const.BrokerListMT4Legacy.TryGetValue(Model.Enums.Broker.FXCM_EUROPE, out string fxcm))
                                MetatraderBroker.Add(fxcm);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.PUPrime:
                            if (Const.BrokerListMT4Legacy.TryGetValue(Model.Enums.Broker.PUPrime, out string pu))
                                MetatraderBroker.Add(pu);
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Repeats the MT4 switch against the MT5 map; a broker found in only one map
                    // gives an empty list for the other terminal.
                    switch (LicenseManager.BrokerPremium)
                    {
                        case RestClientBotty.Enums.BrokerPremium.AdmiralMarkets:
                            if (Const.BrokerListMT5Legacy.TryGetValue(Model.Enums.Broker.ADMIRAL_MARKETS, out string admiralBroker))
                                MetatraderBroker.Add(admiralBroker);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.BDSwiss:
                            if (Const.BrokerListMT5Legacy.TryGetValue(Model.Enums.Broker.BdSwiss, out string bdSwiss))
                                MetatraderBroker.Add(bdSwiss);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.VantageFX:
                            if (Const.BrokerListMT5Legacy.TryGetValue(Model.Enums.Broker.Vantage, out string vantage))
                                MetatraderBroker.Add(vantage);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.Axitrader:
                            if (Const.BrokerListMT5Legacy.TryGetValue(Model.Enums.Broker.AXI_AM_LLC, out string axitrader))
                                MetatraderBroker.Add(axitrader);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.FXCM:
                            if (Const.BrokerListMT5Legacy.TryGetValue(Model.Enums.Broker.FXCM_EUROPE, out string fxcm))
                                MetatraderBroker.Add(fxcm);
                            break;

                        case RestClientBotty.Enums.BrokerPremium.PUPrime:
                            if (Const.BrokerListMT5Legacy.TryGetValue(Model.Enums.Broker.PUPrime, out string pu))
                                MetatraderBroker.Add(pu);
                            break;

                        default:
                            break;
                    }
                }
            }
            else
            {
                List<string> brokerListValues = new List<string>();
                // Copies the names in the map's enumeration order, and the first of them becomes
                // the selection below.
                brokerListValues.AddRange(MetatraderSelected == Const.Mt4 ? Const.BrokerListMT4Legacy.Values : Const.BrokerListMT5Legacy.Values);

                foreach (var item in brokerListValues)
                {
                    MetatraderBroker.Add(item);
                }
            }
            // Assigning through the BrokerNameSelected setter makes the download text and button
            // visibility follow every rebuild.
            BrokerNameSelected = MetatraderBroker.FirstOrDefault();
        }
    }
}
