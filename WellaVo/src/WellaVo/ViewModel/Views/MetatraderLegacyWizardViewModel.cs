/*
 * Drives a wizard that lets the user pick a locally installed MetaTrader terminal, restart it, or
 * configure and connect it through a legacy path. On construction the installed terminals are
 * listed and a saved or first path is preselected. Commands then start work on thread-pool
 * threads, which push progress back to the UI thread through UpdatePercentage. The connection run
 * writes a preset and a startup config, launches the terminal twice, and then waits on a
 * TaskCompletionSource that the connection-state handler resolves. That handler and the connecting
 * thread share _justReconnectSource and _loopIssuePrevented, and the handler is subscribed only
 * while a connection run holds the shared lock.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Helper;
using MetatraderApi;
using MetatraderApi.Client.Legacy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel.Views
{
    public class MetatraderLegacyWizardViewModel : INotifyPropertyChanged
    {
        private bool _isIndeterminateLoading;

        private string _metatraderPath;
        private int _percentage;
        public Visibility percentageVisibility;
        private Visibility _progressBarVisibility;
        private string _scriptText;

        private int _fontSize;
        private Brush _fontColor;
        /// <summary>
        /// Created just before each BeginConnect in ConnectMetatrader and resolved by the state
        /// handler; while it is null the handler has no waiting run to resolve.
        /// </summary>
        private TaskCompletionSource<bool> _justReconnectSource;
        private string _mtApiPort;
        /// <summary>
        /// Guards the single automatic retry in the state handler.
        /// </summary>
        private bool _loopIssuePrevented;

        private ICommand _startMetatraderCommand;
        private ICommand _installMetatraderCommand;
        private ICommand _startMetatraderConnectionCommand;
        private ICommand _startMetatraderConnectionSlowCommand;

        /// <summary>
        /// Display strings bound to the path picker; Loaded refills this same instance in place
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<string> _metatraderPathList = new();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with true when a connection run starts and with false when it ends, both from the
        /// worker thread running ConnectMetatrader.
        /// </summary>
        public event Action<bool> ScriptIsRunning;


        public bool IsIndeterminateLoading
        {
            get => _isIndeterminateLoading;
            set
            {
                _isIndeterminateLoading = value;
                OnPropertyChanged("IsIndeterminateLoading");
            }
        }
        public ObservableCollection<string> MetatraderPathList
        {
            get => _metatraderPathList;
            set
            {
                _metatraderPathList = value;
            }
        }
        public string MetatraderPathSelected
        {
            get => _metatraderPath;
            set
            {
                _metatraderPath = value;
                OnPropertyChanged("MetatraderPathSelected");
            }
        }

        /// <summary>
        /// Setting this also rewrites StringPercentage, so 30 becomes "30%" and both properties
        /// raise notifications.
        /// </summary>
        public int Percentage
        {
            get => _percentage;
            set
            {
                _percentage = value;

                OnPropertyChanged("Percentage");
                StringPercentage = $"{value}%";
            }
        }
        public Visibility PercentageVisibility
        {
            get => percentageVisibility;
            set
            {
                percentageVisibility = value;
                OnPropertyChanged("PercentageVisibility");
            }
        }
        public Visibility ProgressBarVisibility
        {
            get => _progressBarVisibility;
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged("ProgressBarVisibility");
            }
        }
        public string ScriptText
        {
            get => _scriptText;
            set
            {
                _scriptText = value;
                OnPropertyChanged("ScriptText");
            }
        }

        public int FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }
        public Brush FontColor
        {
            get => _fontColor;
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        public string MtApiPort
        {
            get => _mtApiPort;
            set
            {
                _mtApiPort = value;
                OnPropertyChanged("MtApiPort");

            }
        }
        /// <summary>
        /// Each command is built lazily on first read and then reused, so every binding gets the
        /// same instance.
        /// </summary>
        public ICommand StartMetatraderCommand
        {
            get
            {
                _startMetatraderCommand ??= new CommandHandler(StartMetatrader);
                return _startMetatraderCommand;
            }
        }
        public ICommand InstallMetatraderCommand
        {
            get
            {
                _installMetatraderCommand ??= new CommandHandler(ActionInstallMetatrader);
                return _installMetatraderCommand;
            }
        }
        public ICommand StartMetatraderConnectionCommand
        {
            get
            {
                _startMetatraderConnectionCommand ??= new CommandHandler(() => ActionStartMetatraderConnection());
                return _startMetatraderConnectionCommand;
            }
        }
        /// <summary>
        /// Same run as the normal connection command, but each settle wait grows from 10 to 20
        /// seconds.
        /// </summary>
        public ICommand StartMetatraderConnectionSlowCommand
        {
            get
            {
                _startMetatraderConnectionSlowCommand ??= new CommandHandler(() => ActionStartMetatraderConnection(true));
                return _startMetatraderConnectionSlowCommand;
            }
        }

        public string StringPercentage
        {
            get => _stringPercentage;
            set
            {
                _stringPercentage = value;
                OnPropertyChanged("StringPercentage");
            }
        }

        public bool viewEnabled;
        public bool ViewEnabled
        {
            get => viewEnabled;
            set
            {
                viewEnabled = value;
                OnPropertyChanged("ViewEnabled");
            }
        }

        /// <summary>
        /// Full terminal records behind MetatraderPathList; the two are filled together by Loaded
        /// and matched by path string.
        /// </summary>
        private List<MetatraderApi.Client.Legacy.MetatraderPaths> listMetatraderPaths = new();
        private string _stringPercentage;

        /// <summary>
        /// Resolves the picked path back to its record on every read, taking the first match; null
        /// when nothing is selected or no record has that path.
        /// </summary>
        private MetatraderApi.Client.Legacy.MetatraderPaths SelectedItem => listMetatraderPaths.FirstOrDefault(a => a.MetatraderPath == MetatraderPathSelected);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {

            // Copying the event to a local first means a handler removed on another thread between
            // the check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler == null) return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public MetatraderLegacyWizardViewModel()
        {
            // Loaded runs before the font defaults are set, so the wizard starts enabled, with
            // progress collapsed and white size-18 text.
            Loaded();

            FontSize = 18;
            FontColor = Brushes.White;
        }

        /// <summary>
        /// Events are only acted on while a source exists. Connected resolves the wait as success,
        /// and Disconnected, Disconnecting or Reconnecting resolve it as failure.
        /// </summary>
        private void MetaTraderManager_ConnectionStateChanged(MetatraderApi.MetatraderConnectionState obj)
        {
            if (_justReconnectSource == null) return;

            if (obj == MetatraderApi.MetatraderConnectionState.Connected)
            {
                // A successful connection resets the stored reconnect counter; the save goes to
                // the thread pool so the thread raising the event is not held up.
                Settings.SettingsManager.Options.ReconnectCount = 0;
                Task.Run(Settings.SettingsManager.SaveSettings);
                // TrySetResult is used because further states can arrive after the source is
                // resolved; those calls then do nothing instead of throwing.
                _justReconnectSource.TrySetResult(true);
                return;
            }

            if (obj != MetatraderApi.MetatraderConnectionState.Connected)
            {
                if (obj == MetatraderConnectionState.Disconnected || obj == MetatraderConnectionState.Disconnecting || obj == MetatraderConnectionState.Reconnecting)
                {
                    // The first Disconnected, Disconnecting or Reconnecting seen starts one retry instead of
                    // failing. The flag is only ever set here, so this view model makes at most
                    // one retry in its lifetime.
                    if (!_loopIssuePrevented)
                    {
                        _loopIssuePrevented = true;
                        // The retry pauses 2 seconds on the thread that raised the event, then
                        // reconnects with the same stored port. Returning without resolving keeps
                        // the connecting thread waiting for the retry's outcome.
                        Task.Delay(2000).Wait();
                        string error = default;
                        MetatraderApi.MetaTraderManager.BeginConnect(string.Empty, 0, string.Empty, ref error, Settings.SettingsManager.Options.MetatraderPort, null);
                        return;
                    }

                    // Once the retry is used up, any failure-like state ends the wait with false;
                    // states outside that group and other than Connected leave it pending.
                    _justReconnectSource.TrySetResult(false);
                }
            }

        }

        /// <summary>
        /// If a path is saved, the selection becomes that path, or null when it is no longer
        /// listed. An empty selection then falls back to the first entry, which is null for an
        /// empty list. With no saved path, an existing selection is kept.
        /// </summary>
        private void Loaded()
        {
            MetatraderPathList.Clear();

            listMetatraderPaths = MetaTraderManager.GetMetatraderInstalledList();

            foreach (var metatrader in listMetatraderPaths)
            {
                MetatraderPathList.Add(metatrader.MetatraderPath);
            }

            if (Settings.SettingsManager.Options.MetatraderPath != null)
                MetatraderPathSelected = MetatraderPathList.FirstOrDefault(a => a == Settings.SettingsManager.Options.MetatraderPath.MetatraderPath);

            if (string.IsNullOrEmpty(MetatraderPathSelected))
                MetatraderPathSelected = MetatraderPathList.FirstOrDefault();

            // Leaves the wizard idle: enabled, with the progress bar collapsed and the numeric
            // percentage shown.
            ViewEnabled = true;

            ProgressBarVisibility = Visibility.Collapsed;
            PercentageVisibility = Visibility.Visible;
        }

        private void StartMetatrader()
        {
            // Switches the bar to indeterminate mode with the number hidden. UpdatePercentage(50)
            // then disables the view and shows the bar, and the restart runs off the UI thread.
            IsIndeterminateLoading = true;

            PercentageVisibility = Visibility.Hidden;
            UpdatePercentage(50, UIResources.loadStartingMetatrader);
            Task.Run(RestartTerminal);
        }

        private void ActionStartMetatraderConnection(bool slowStart = false)
        {
            // Progress 0 disables the view before the run starts; slowStart only lengthens the
            // fixed settle waits.
            UpdatePercentage(0, UIResources.loadStarting);
            Task.Run(() => ConnectMetatrader(slowStart));
        }
        #region Private Method
        /// <summary>
        /// Central progress update used by every step. Only 100 re-enables the view; any other
        /// value disables it and shows the bar, but 100 does not hide the bar. errorColor turns the
        /// text red; otherwise it is reset to white, so a later normal step clears an earlier error
        /// color.
        /// </summary>
        private void UpdatePercentage(int percent, string text, bool errorColor = false)
        {
            if (percent == 100)
                ViewEnabled = true;
            else
            {
                ViewEnabled = false;
                ProgressBarVisibility = Visibility.Visible;
            }

            Percentage = percent;
            ScriptText = text;

            if (errorColor)
            {
                FontSize = 18;
                FontColor = Brushes.Red;
                return;
            }

            FontSize = 18;
            FontColor = Brushes.White;
        }

        private void ActionInstallMetatrader()
        {
            // Shows the installer dialog off the UI thread and, once that call returns, reloads
            // the terminal list on the UI thread so a newly installed terminal can be picked.
            Task.Run(() =>
            {
                WellaVo.Managers.UIManager.ShowMetatraderInstallerLegacyLoginModal();
                WellaVo.Managers.ThreadManager.InvokeOnMainThread(Loaded);
            });
        }

        private void RestartTerminal()
        {
            try
            {
                // Kills any running instance of the selected terminal, starts it again and then
                // waits about 10 seconds for it to settle. Any exception is only logged.
                MetaTraderManager.KillTerminal(SelectedItem.MetatraderExecutablePath, SelectedItem.IsMt4);

                Process process = Process.Start(SelectedItem.MetatraderExecutablePath);
                Task.Delay(100).Wait();
                process.Refresh();

                Task.Delay(10000).Wait();
            }
            catch (Exception ex)
            {
                WellaVo.Managers.Logger.Log(ex);
            }
            finally
            {
                // The finally block always hands control back to the UI thread, so the wizard
                // leaves its loading state even after a failure.
                WellaVo.Managers.ThreadManager.InvokeOnMainThread(OnTerminalRestarted);
            }
        }

        private void OnTerminalRestarted()
        {
            // Runs on the UI thread; beyond what UpdatePercentage(100) does, it hides the bar,
            // shows the number again and stops indeterminate mode.
            UpdatePercentage(100, string.Empty);

            ProgressBarVisibility = Visibility.Collapsed;
            PercentageVisibility = Visibility.Visible;
            IsIndeterminateLoading = false;
        }

        private void ConnectMetatrader(bool slowStart)
        {
            // The shared lock keeps two runs, such as the normal and slow commands, from
            // interleaving their terminal launches and connection waits.
            lock (MetaTraderManager.LockMt4LocalConnecting)
            {
                try
                {
                    ScriptIsRunning?.Invoke(true);

                    // Without a matching record there is nothing to configure; progress goes to
                    // 100 with no text so the view is enabled again.
                    if (SelectedItem == null)
                    {
                        WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, string.Empty));
                        return;
                    }

                    // Two flags taken from the lower-cased install path; they feed the profile set
                    // up below and optional edits to the startup config.
                    bool hasFirstMarker = SelectedItem.MetatraderPath.ToLower().Contains("");
                    bool hasSecondMarker = SelectedItem.MetatraderPath.ToLower().Contains("");

                    // Picks a fresh port on each run: Next(8000, 10000) returns 8000 through 9999,
                    // because the upper bound is exclusive. The same value goes into the preset,
                    // into MtApiPort and into every BeginConnect, including the handler's retry.
                    Settings.SettingsManager.Options.MetatraderPort = new Random().Next(8000, 10000);
                    WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => MtApiPort = Settings.SettingsManager.Options.MetatraderPort.ToString());

                    // Stores the choice before connecting, so the saved settings point at this
                    // terminal even if later steps fail.
                    Settings.SettingsManager.Options.MetaTraderChoice = SelectedItem.IsMt4 ? WellaVo.Model.Enums.Metatrader.Mt4 : WellaVo.Model.Enums.Metatrader.Mt5;
                    Settings.SettingsManager.Options.IsMetatraderLegacy = true;
                    Settings.SettingsManager.Options.MetatraderPath = SelectedItem;
                    Settings.SettingsManager.SaveSettings();

                    // Marks the disconnect as user-initiated while the existing client is dropped
                    // and reinitialized; the finally block clears the flag.
                    MetaTraderManager.DisconnectedbyUser = true;
                    MetaTraderManager.DisconnectClient();
                    MetaTraderManager.Initialize(SelectedItem.IsMt4, true, false);
                    // Removing before adding keeps exactly one subscription from this instance,
                    // even if an earlier handler is still attached.
                    MetaTraderManager.ConnectionStateChanged -= MetaTraderManager_ConnectionStateChanged;
                    MetaTraderManager.ConnectionStateChanged += MetaTraderManager_ConnectionStateChanged;
                    // Closes the terminal before its profile, expert and preset files are changed
                    // below, so the following launches start from those files.
                    MetaTraderManager.KillTerminal(SelectedItem.MetatraderExecutablePath, SelectedItem.IsMt4);

                    bool isMt4 = SelectedItem.IsMt4;
                    MetaTraderManager.SetIxtarioProfile(SelectedItem.MetatraderAppLocalPath, isMt4, hasFirstMarker, hasSecondMarker);

                    // If the expert cannot be added, the run ends at 100 with the not-installed
                    // message.
                    if (!MetaTraderManager.TryAddMtApiExpert(SelectedItem.MetatraderAppLocalPath, isMt4))
                    {
                        WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.loadMtApiNotInstalled));
                        return;
                    }

                    // The config goes to the app's temp folder and the preset into the terminal's
                    // data folder; both file names depend on the terminal version.
                    string configPath = Path.Combine(Settings.SettingsManager.TempFolderPath, isMt4 ? "" : "");
                    string presetFolder = Path.Combine(SelectedItem.MetatraderAppLocalPath, isMt4 ? "" : "");

                    // File.CreateText cannot create missing folders, so the preset folder is
                    // created first on a fresh data folder.
                    if (!Directory.Exists(presetFolder))
                        Directory.CreateDirectory(presetFolder);

                    using (StreamWriter presetWriter = File.CreateText(Path.Combine(presetFolder, isMt4 ? "" : "")))
                    {
                        // The preset template from CountryHelper has the chosen port substituted
                        // and is written over any earlier file.
                        string preset = CountryHelper.GetString(isMt4 ? "" : "");
                        preset = preset.Replace("", Settings.SettingsManager.Options.MetatraderPort.ToString());
                        presetWriter.Write(preset);
                    }

                    using (StreamWriter configWriter = File.CreateText(configPath))
                    {
                        // The config template is adjusted by the two path flags and by the
                        // terminal version before it is written.
                        string config = CountryHelper.GetString(isMt4 ? "" : "");

                        if (hasFirstMarker)
                            config = config.Replace("", "");

                        if (hasSecondMarker)
                            config = config.Replace("", "");

                        config = config.Replace("", isMt4 ? "" : "");
                        configWriter.Write(config);
                    }

                    // Turns the file path into the command-line argument for the config launch, in
                    // a form that depends on the terminal version.
                    configPath = isMt4 ? configPath : string.Concat("", configPath, "");
                    configPath = string.Concat("", configPath, "");

                    // The first launch applies the config: the loop polls every 100 ms until the
                    // terminal has a main window title, then the process is killed synchronously.
                    WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(10, UIResources.loadSettingsIntoMetatrader));

                    Process configProcess = Process.Start(SelectedItem.MetatraderExecutablePath, configPath);
                    while (string.IsNullOrEmpty(configProcess.MainWindowTitle))
                    {
                        Task.Delay(100).Wait();
                        configProcess.Refresh();
                    }
                    MetaTraderManager.KillProcessSynchronous(configProcess);

                    WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(20, UIResources.loadStartingMetatrader));

                    // The second, plain launch is the instance that stays running; after its
                    // window appears, the run waits 10 seconds, or 20 in slow mode, before
                    // connecting.
                    Process terminalProcess = Process.Start(SelectedItem.MetatraderExecutablePath);
                    while (string.IsNullOrEmpty(terminalProcess.MainWindowTitle))
                    {
                        Task.Delay(100).Wait();
                        terminalProcess.Refresh();
                    }

                    Task.Delay(slowStart ? 20000 : 10000).Wait();

                    // Creating the source before BeginConnect lets the handler resolve this wait
                    // even if a state arrives immediately.
                    _justReconnectSource = new TaskCompletionSource<bool>();
                    WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(30, UIResources.loadConnectionIxtarioToMetatrader));

                    string error = default;
                    MetaTraderManager.BeginConnect(string.Empty, 0, string.Empty, ref error, Settings.SettingsManager.Options.MetatraderPort, null);

                    // Blocks this worker thread, with the lock still held, until the state handler
                    // resolves the source. Connected gives true; a second Disconnected,
                    // Disconnecting or Reconnecting gives false.
                    if (_justReconnectSource.Task.Result)
                    {
                        try
                        {
                            // An empty account server, or any exception while reading it, counts
                            // as no connected trading account; the catch turns both into the same
                            // message.
                            if (string.IsNullOrEmpty(MetaTraderManager.GetAccountServer()))
                                throw new Exception();
                        }
                        catch
                        {
                            WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblYourTradingAccountIsNotConnected));
                            return;
                        }

                        // A null first enabled pair also counts as no connected account.
                        string firstPair = MetaTraderManager.GetFirstEnabledPair();
                        if (firstPair == null)
                        {
                            WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblYourTradingAccountIsNotConnected));
                            return;
                        }

                        WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(40, UIResources.loadShowAllPairIntoMetatrader));
                        // Shows all symbols in the terminal before the disabled-pair check below.
                        MetaTraderManager.ShowAllSymbols();

                        // When the check reports a disabled pair, the terminal is reset. A chart
                        // of the first pair is opened and the check runs again with true. After a
                        // settle wait the terminal is killed, and both launches are repeated with
                        // the same config argument.
                        if (MetaTraderManager.IsPairDisabled(false))
                        {
                            MetaTraderManager.ShowChart(firstPair, true);
                            WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(50, UIResources.loadReconnectingMtApi));
                            MetaTraderManager.IsPairDisabled(true);

                            Task.Delay(slowStart ? 20000 : 10000).Wait();
                            MetaTraderManager.KillProcessSynchronous(terminalProcess);

                            configProcess = Process.Start(SelectedItem.MetatraderExecutablePath, configPath);
                            while (string.IsNullOrEmpty(configProcess.MainWindowTitle))
                            {
                                Task.Delay(100).Wait();
                                configProcess.Refresh();
                            }
                            MetaTraderManager.KillProcessSynchronous(configProcess);

                            terminalProcess = Process.Start(SelectedItem.MetatraderExecutablePath);
                            while (string.IsNullOrEmpty(terminalProcess.MainWindowTitle))
                            {
                                Task.Delay(100).Wait();
                                terminalProcess.Refresh();
                            }

                            Task.Delay(slowStart ? 20000 : 10000).Wait();
                            WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(60, UIResources.loadReconnectingMtApi));

                            // A new source for the second connection; this time its result alone
                            // decides between success and lblConnectionFailed.
                            _justReconnectSource = new TaskCompletionSource<bool>();
                            string reconnectError = default;
                            MetaTraderManager.BeginConnect(string.Empty, 0, string.Empty, ref reconnectError, Settings.SettingsManager.Options.MetatraderPort, null);

                            if (_justReconnectSource.Task.Result)
                            {
                                // Alias symbols are regenerated and the settings saved before
                                // success is shown at 100.
                                WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(80, UIResources.loadGenerationAlias));
                                WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);
                                Settings.SettingsManager.SaveSettings();
                                WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblSuccess));
                            }
                            else
                            {
                                WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblConnectionFailed));
                            }
                        }
                        else
                        {
                            // No disabled pair, so the first connection is kept and the run goes
                            // straight to alias generation.
                            WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(80, UIResources.loadGenerationAlias));
                            WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);
                            Settings.SettingsManager.SaveSettings();
                            WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblSuccess));
                        }
                    }
                    else
                    {
                        // The handler resolved the first wait with false on a failure-like state,
                        // so the broker message is shown.
                        WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblConnectionFailedVerifyBrokerIsConnected));
                    }
                }
                catch (IOException ex)
                {
                    // I/O errors, such as failures writing the preset or config files, show
                    // msgLegacyEnabled in red; any other exception shows its own message in red.
                    WellaVo.Managers.Logger.Log(ex);
                    WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.msgLegacyEnabled, true));
                }
                catch (Exception ex)
                {
                    WellaVo.Managers.Logger.Log(ex);
                    WellaVo.Managers.ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, ex.Message, true));
                }
                finally
                {
                    // Runs on every exit path, including the early returns, so the manager stops
                    // treating disconnects as user-initiated and this instance stops receiving
                    // state changes.
                    MetaTraderManager.DisconnectedbyUser = false;
                    MetaTraderManager.ConnectionStateChanged -= MetaTraderManager_ConnectionStateChanged;
                    ScriptIsRunning?.Invoke(false);
                }
            }
        }
        #endregion
    }
}
