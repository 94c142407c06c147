/*
 * Backs a WPF wizard that lists the installed MetaTrader terminals, lets the user pick one, and
 * then either restarts it or configures it and connects to it. Each command hands its work to
 * Task.Run. The worker reports back by marshalling UpdatePercentage calls onto the main thread,
 * and these set the progress text, percentage, colour and whether the view is enabled. The connect
 * path writes template files, launches the terminal, then blocks on a TaskCompletionSource that
 * ShowMetatraderTIDStatus completes from ConnectionStateChanged events. SelectedMetatraderPath
 * maps the chosen string back to its MetatraderPaths entry, and the chosen options are saved
 * through SettingsManager.
 */
using WellaVo.Command;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using MetatraderApi;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Bot.Resources;
using MetatraderApi.Client.Legacy;
using MetaTraderApiManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel.Views
{
    /// <summary>
    /// Each settable property raises PropertyChanged with its own name, which keeps bound controls
    /// in step with the worker's progress updates.
    /// </summary>
    public class MetatraderLegacyWizardViewModel : INotifyPropertyChanged
    {
        #region MemberFields

        /// <summary>
        /// Backing field for PercentageVisibility; only the property setter raises PropertyChanged.
        /// </summary>
        public Visibility percentageVisibility;

        public bool viewEnabled;


        /// <summary>
        /// Full entries for the installed terminals, parallel to the path strings in
        /// MetatraderPathList; CreatePaths replaces it each time it runs.
        /// </summary>
        private List<MetatraderPaths> lstMetatraderPaths;

        private bool isIndeterminateLoading;

        private string metatraderPathSelected;

        private int percentage;

        private Visibility progressBarVisibility;

        private string scriptText;

        private string mtApiPort;

        private ICommand installMetatraderCommand;

        private ICommand startMetatraderCommand;

        private ICommand startMetatraderConnectionCommand;

        private ICommand startMetatraderConnectionSlowCommand;

        private string stringPercentage;

        /// <summary>
        /// Shared between ScriptableStart and ShowMetatraderTIDStatus. The worker creates a fresh
        /// instance before each BeginConnect and blocks on its result; the handler completes it
        /// from connection events and ignores them while this is null.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletationSourceConnected;

        private int fontSize;

        private Brush fontColor;

        /// <summary>
        /// Lets ShowMetatraderTIDStatus retry one failed connection before reporting failure; it is
        /// set on that retry and only the constructor clears it.
        /// </summary>
        private bool isFirstFailed;

        #endregion

        #region Constructor

        public MetatraderLegacyWizardViewModel()
        {
            lstMetatraderPaths = new List<MetatraderPaths>();

            MetatraderPathList = new ObservableCollection<string>();

            isFirstFailed = false;

            // CreatePaths fills MetatraderPathList, so the collection must be created before this
            // call.
            CreatePaths();

            FontSize = 14;
            FontColor = Brushes.White;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the path list from the installed terminals and picks a selection. It keeps the
        /// saved path if that terminal is still installed, otherwise takes the first entry, or null
        /// when none is installed. It also re-enables the view and shows the percentage instead of
        /// the progress bar, so it serves as the reset after the installer modal.
        /// </summary>
        private void CreatePaths()
        {
            MetatraderPathList.Clear();

            // The list is replaced, not merged, so SelectedMetatraderPath always searches the
            // latest scan.
            lstMetatraderPaths = MetaTraderApiManager.GetMetatraderInstalledList();

            foreach (MetatraderPaths metatraderPath in lstMetatraderPaths)
            {
                MetatraderPathList.Add(metatraderPath.MetatraderPath);
            }

            if (SettingsManager.Options.MetatraderPath != null)
            {
                // FirstOrDefault gives null when the saved path is no longer in the list, and the
                // next check then falls back to the first entry.
                MetatraderPathSelected = MetatraderPathList.FirstOrDefault(path => path == SettingsManager.Options.MetatraderPath.MetatraderPath);
            }

            if (string.IsNullOrEmpty(MetatraderPathSelected))
            {
                MetatraderPathSelected = MetatraderPathList.FirstOrDefault();
            }

            ViewEnabled = true;

            ProgressBarVisibility = Visibility.Hidden;
            PercentageVisibility = Visibility.Visible;
        }

        #endregion

        #region Properties

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local first means an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler == null) return;

            handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ScriptIsRunningEvent

        /// <summary>
        /// Raised with true when ScriptableStart begins and with false from its finally block, so
        /// listeners get both calls even on early return or error.
        /// </summary>
        public event Action<bool> ScriptIsRunning;

        #endregion

        public bool IsIndeterminateLoading
        {
            get
            {
                return isIndeterminateLoading;
            }

            set
            {
                isIndeterminateLoading = value;
                OnPropertyChanged(nameof(IsIndeterminateLoading));
            }
        }

        public ObservableCollection<string> MetatraderPathList { get; set; }

        public string MetatraderPathSelected
        {
            get
            {
                return metatraderPathSelected;
            }

            set
            {
                metatraderPathSelected = value;
                OnPropertyChanged(nameof(MetatraderPathSelected));
            }
        }

        public int Percentage
        {
            get
            {
                return percentage;
            }

            set
            {
                percentage = value;
                // Keeps the text form in step, e.g. setting 30 shows "30%"; StringPercentage
                // raises its own notification before this one.
                StringPercentage = $"{value}%";
                OnPropertyChanged(nameof(Percentage));
            }
        }

        public Visibility PercentageVisibility
        {
            get
            {
                return percentageVisibility;
            }

            set
            {
                percentageVisibility = value;
                OnPropertyChanged(nameof(PercentageVisibility));
            }
        }

        public Visibility ProgressBarVisibility
        {
            get
            {
                return progressBarVisibility;
            }

            set
            {
                progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }

        public string ScriptText
        {
            get
            {
                return scriptText;
            }

            set
            {
                scriptText = value;
                OnPropertyChanged(nameof(ScriptText));
            }
        }

        public int FontSize
        {
            get
            {
                return fontSize;
            }

            set
            {
                fontSize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        public Brush FontColor
        {
            get
            {
                return fontColor;
            }

            set
            {
                fontColor = value;
                OnPropertyChanged(nameof(FontColor));
            }
        }

        public string MtApiPort
        {
            get
            {
                return mtApiPort;
            }

            set
            {
                mtApiPort = value;
                OnPropertyChanged(nameof(MtApiPort));
            }
        }

        public ICommand StartMetatraderCommand
        {
            get
            {
                if (startMetatraderCommand == null)
                {
                    // Commands are created on first get and then reused, so every binding receives
                    // the same instance.
                    startMetatraderCommand = new CommandHandler(StartMetatrader);
                }

                return startMetatraderCommand;
            }
        }

        public ICommand InstallMetatraderCommand
        {
            get
            {
                if (installMetatraderCommand == null)
                {
                    installMetatraderCommand = new CommandHandler(InstallMetatrader);
                }

                return installMetatraderCommand;
            }
        }

        public ICommand StartMetatraderConnectionCommand
        {
            get
            {
                if (startMetatraderConnectionCommand == null)
                {
                    startMetatraderConnectionCommand = new CommandHandler(StartMetatraderConnection);
                }

                return startMetatraderConnectionCommand;
            }
        }

        public ICommand StartMetatraderConnectionSlowCommand
        {
            get
            {
                if (startMetatraderConnectionSlowCommand == null)
                {
                    startMetatraderConnectionSlowCommand = new CommandHandler(StartMetatraderConnectionSlow);
                }

                return startMetatraderConnectionSlowCommand;
            }
        }

        public string StringPercentage
        {
            get
            {
                return stringPercentage;
            }

            set
            {
                stringPercentage = value;
                OnPropertyChanged(nameof(StringPercentage));
            }
        }

        public bool ViewEnabled
        {
            get
            {
                return viewEnabled;
            }

            set
            {
                viewEnabled = value;
                OnPropertyChanged(nameof(ViewEnabled));
            }
        }

        /// <summary>
        /// Evaluated on every access by matching the selected string against the last scan. It is
        /// null when nothing is selected or the selection is not in that scan.
        /// </summary>
        private MetatraderPaths SelectedMetatraderPath => lstMetatraderPaths.FirstOrDefault(FindMetatraderPaths);

        /// <summary>
        /// Turns connection state events into the pending connect result. Connecting is ignored and
        /// Connected completes the source with true. Failed, ConnectionFailed and Error complete it
        /// with false, except the first such failure: that one waits one second on the event thread
        /// and starts another BeginConnect on the saved port. TrySetResult means a repeated event
        /// on a completed source does nothing.
        /// </summary>
        private void ShowMetatraderTIDStatus(MetatraderConnectionState state)
        {
            string disconnectionError = null;

            // No connect attempt is pending, e.g. before the first BeginConnect of a run.
            if (taskCompletationSourceConnected == null)
            {
                return;
            }

            if (state == MetatraderConnectionState.Connecting)
            {
                return;
            }

            if (state == MetatraderConnectionState.Connected)
            {
                taskCompletationSourceConnected.TrySetResult(true);

                return;
            }

            if (state == MetatraderConnectionState.Failed || state == MetatraderConnectionState.ConnectionFailed || state == MetatraderConnectionState.Error)
            {
                if (!isFirstFailed)
                {
                    isFirstFailed = true;

                    // Blocks the thread raising the event for one second before the retry.
                    Task.Delay(1000).Wait();

                    MetaTraderApiManager.BeginConnect(string.Empty, 0, string.Empty, out disconnectionError, SettingsManager.Options.MetatraderPort);

                    return;
                }

                taskCompletationSourceConnected.TrySetResult(false);
            }
        }

        /// <summary>
        /// Switches the bar to indeterminate mode and hides the percentage text, then restarts the
        /// terminal on a background task; FinishRestartMetatrader undoes these UI changes.
        /// </summary>
        private void StartMetatrader()
        {
            IsIndeterminateLoading = true;

            PercentageVisibility = Visibility.Hidden;

            // Any value below 100 disables the view and shows the progress bar.
            UpdatePercentage(10, UIResources.loadStartingMetatrader);

            Task.Run(() => RestartMetatrader());
        }

        /// <summary>
        /// Shared by both connect commands; isSlow only lengthens the waits in ScriptableStart from
        /// 5 to 20 seconds.
        /// </summary>
        private void StartScript(bool isSlow = false)
        {
            UpdatePercentage(0, UIResources.loadStarting);

            Task.Run(() => ScriptableStart(isSlow));
        }

        /// <summary>
        /// Only the value 100 re-enables the view; any other value disables it and shows the
        /// progress bar. The bar is not hidden at 100, so callers that want it gone hide it
        /// themselves, as FinishRestartMetatrader does. isError makes the text red instead of
        /// white, and the font size is 14 either way. Workers reach this method only through
        /// ThreadManager.InvokeOnMainThread.
        /// </summary>
        private void UpdatePercentage(int percentage, string text, bool isError = false)
        {
            if (percentage == 100)
            {
                ViewEnabled = true;
            }
            else
            {
                ViewEnabled = false;
                ProgressBarVisibility = Visibility.Visible;
            }

            Percentage = percentage;

            ScriptText = text;

            if (isError)
            {
                FontSize = 14;
                FontColor = Brushes.Red;
            }
            else
            {
                FontSize = 14;
                FontColor = Brushes.White;
            }
        }

        private void InstallMetatrader()
        {
            Task.Run(() => PrepareMetatrader());
        }

        /// <summary>
        /// Shows the installer modal from the background task. After that call returns, the
        /// terminals are rescanned on the main thread so the list reflects what is installed now.
        /// </summary>
        private void PrepareMetatrader()
        {
            UIManager.ShowMetatraderInstallerLegacyLoginModal();

            ThreadManager.InvokeOnMainThread(CreatePaths);
        }

        private void StartMetatraderConnection() => StartScript(false);

        private void StartMetatraderConnectionSlow() => StartScript(true);

        /// <summary>
        /// Exact, case-sensitive comparison with the selected path string.
        /// </summary>
        private bool FindMetatraderPaths(MetatraderPaths metatraderPath) => metatraderPath.MetatraderPath == MetatraderPathSelected;

        #region Private methods

        /// <summary>
        /// Kills any running instance of the selected terminal, starts it again and waits about
        /// five seconds. Any exception is logged, including the NullReferenceException from a null
        /// SelectedMetatraderPath when nothing is selected. The finally block always queues
        /// FinishRestartMetatrader on the main thread, so the view is re-enabled on every outcome.
        /// </summary>
        private void RestartMetatrader()
        {
            try
            {
                MetaTraderApiManager.KillTerminal(SelectedMetatraderPath.MetatraderExecutablePath, SelectedMetatraderPath.IsMt4);

                Process metaTraderProcess = Process.Start(SelectedMetatraderPath.MetatraderExecutablePath);

                Task.Delay(100).Wait();

                metaTraderProcess.Refresh();

                // Fixed five-second wait; the UI stays disabled until it ends.
                Task.Delay(5000).Wait();
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
            finally
            {
                ThreadManager.InvokeOnMainThread(FinishRestartMetatrader);
            }
        }

        /// <summary>
        /// Order matters: UpdatePercentage(100) enables the view but leaves the bar visible, so the
        /// bar is hidden afterwards and the percentage text restored.
        /// </summary>
        private void FinishRestartMetatrader()
        {
            UpdatePercentage(100, string.Empty);

            ProgressBarVisibility = Visibility.Hidden;

            PercentageVisibility = Visibility.Visible;

            IsIndeterminateLoading = false;
        }

        /// <summary>
        /// Runs the full connect sequence on a worker thread. It saves the chosen terminal and a
        /// fresh port, adds the expert, writes the prep and design files, and runs the terminal
        /// once with the design file. It then restarts the terminal and connects. If the connection
        /// works but IsPairDisabled(false) reports true, the settings-and-restart cycle runs a
        /// second time before reconnecting. Every exit ends in UpdatePercentage(100, ...) with a
        /// result message.
        /// </summary>
        private void ScriptableStart(bool isSlow = false)
        {
            // Holds LockMt4LocalConnecting for the whole run, so a second run, or other code
            // taking the same lock, waits until this one finishes.
            lock (MetaTraderApiManager.LockMt4LocalConnecting)
            {
                string disconnectionError = null;

                try
                {
                    ScriptIsRunning?.Invoke(true);

                    // Nothing selected: re-enable the view with empty text; finally still raises
                    // ScriptIsRunning(false).
                    if (SelectedMetatraderPath == null)
                    {
                        ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, string.Empty));
                        return;
                    }

                    // Both checks use the lower-cased path; any path containing "nexuslabs" also
                    // contains "nexus", so both flags are true for it.
                    bool isNexusLabsPath = SelectedMetatraderPath.MetatraderPath.ToLower().Contains("nexuslabs");
                    bool isNexusPath = SelectedMetatraderPath.MetatraderPath.ToLower().Contains("nexus");

                    // The upper bound of Random.Next is exclusive, so the port falls in 49152 to
                    // 64999, e.g. 50123. It is stored before the files are written, because the
                    // prep template and every BeginConnect read it from the options.
                    SettingsManager.Options.MetatraderPort = new Random().Next(49152, 65000);

                    ThreadManager.InvokeOnMainThread(() => MtApiPort = SettingsManager.Options.MetatraderPort.ToString());

                    SettingsManager.Options.MetaTraderChoice = SelectedMetatraderPath.IsMt4 ? Metatrader.MT4 : Metatrader.MT5;

                    SettingsManager.Options.IsMetatraderLegacy = true;

                    SettingsManager.Options.MetatraderPath = SelectedMetatraderPath;

                    SettingsManager.SaveSettings();

                    // Set before DisconnectClient; the finally block sets it back to false.
                    MetaTraderApiManager.DisconnectedbyUser = true;

                    MetaTraderApiManager.DisconnectClient();

                    MetaTraderApiManager.Initialize(SelectedMetatraderPath.IsMt4, true);

                    // Removing before adding keeps a single subscription even if an earlier run
                    // left one attached.
                    MetaTraderApiManager.ConnectionStateChanged -= ShowMetatraderTIDStatus;
                    MetaTraderApiManager.ConnectionStateChanged += ShowMetatraderTIDStatus;

                    MetaTraderApiManager.KillTerminal(SelectedMetatraderPath.MetatraderExecutablePath, SelectedMetatraderPath.IsMt4);

                    bool isMt4 = SelectedMetatraderPath.IsMt4;

                    MetaTraderApiManager.SetBottyProfile(SelectedMetatraderPath.MetatraderAppLocalPath, isMt4, isNexusLabsPath, isNexusPath);

                    // Stops with a message if the expert cannot be added; the finally block still
                    // detaches the handler and resets the flags.
                    if (!MetaTraderApiManager.TryAddMtApiExpert(SelectedMetatraderPath.MetatraderAppLocalPath, isMt4))
                    {
                        ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.loadMtApiNotInstalled));
                        return;
                    }

                    string tempFolderPath = SettingsManager.TempFolderPath;

                    string pathFile = Path.Combine(tempFolderPath, isMt4 ? "designProperties4.ini" : "designProperties5.ini");

                    string filesFolder = Path.Combine(SelectedMetatraderPath.MetatraderAppLocalPath, isMt4 ? "MQL4\\Files" : "MQL5\\Files");

                    if (!Directory.Exists(filesFolder))
                    {
                        Directory.CreateDirectory(filesFolder);
                    }

                    string prepFileName = isMt4 ? "prepMt4.txt" : "prepMt5.txt";

                    string prepFilePath = Path.Combine(filesFolder, prepFileName);

                    // File.CreateText overwrites an existing file, so each run starts from the
                    // template with the current port.
                    using (StreamWriter streamCreatorTemplateDLL = File.CreateText(prepFilePath))
                    {
                        string csTemplateDll = CountryHelper.GetString(isMt4 ? "Comp4FilePrepTemplate" : "Comp5FilePrepTemplate");

                        // The @Port@ token becomes the new port, e.g. "50123".
                        csTemplateDll = csTemplateDll.Replace("@Port@", SettingsManager.Options.MetatraderPort.ToString());

                        streamCreatorTemplateDLL.Write(csTemplateDll);
                    }

                    using (StreamWriter streamCreateDesignProperties = File.CreateText(pathFile))
                    {
                        string designProperties = CountryHelper.GetString(isMt4 ? "Comp4FileDesignTemplate" : "Comp5FileDesignTemplate");

                        // When both flags are true, the first Replace consumes the @IsMT4@ token,
                        // so the later Replace finds nothing and "1" stays. A path matching
                        // neither leaves the token unreplaced.
                        if (isNexusLabsPath)
                        {
                            designProperties = designProperties.Replace("@IsMT4@", "1");
                        }

                        if (isNexusPath)
                        {
                            designProperties = designProperties.Replace("@IsMT4@", "0");
                        }

                        // Only the file name is inserted, not its full path under MQL4\Files or
                        // MQL5\Files.
                        designProperties = designProperties.Replace("@PathFile@", prepFileName);

                        streamCreateDesignProperties.Write(designProperties);
                    }

                    // MT4 gets one pair of quotes around the path and MT5 gets two, e.g. x.ini
                    // becomes "x.ini" for MT4 and ""x.ini"" for MT5.
                    pathFile = isMt4 ? pathFile : string.Concat("\"", pathFile, "\"");
                    pathFile = string.Concat("\"", pathFile, "\"");

                    ThreadManager.InvokeOnMainThread(() => UpdatePercentage(20, UIResources.loadSettingsIntoMetatrader));

                    // Launches with the design file as argument and polls every 100 ms until the
                    // process has a main window title, then kills it. The normal launch that
                    // follows is a separate process.
                    Process settingsProcess = Process.Start(SelectedMetatraderPath.MetatraderExecutablePath, pathFile);

                    while (string.IsNullOrEmpty(settingsProcess.MainWindowTitle))
                    {
                        Task.Delay(100).Wait();
                        settingsProcess.Refresh();
                    }

                    MetaTraderApiManager.KillProcessSynchronous(settingsProcess);

                    ThreadManager.InvokeOnMainThread(() => UpdatePercentage(30, UIResources.loadStartingMetatrader));

                    Process metaTraderProcess = Process.Start(SelectedMetatraderPath.MetatraderExecutablePath);

                    while (string.IsNullOrEmpty(metaTraderProcess.MainWindowTitle))
                    {
                        Task.Delay(100).Wait();
                        metaTraderProcess.Refresh();
                    }

                    // Pause after the window appears: 5 seconds, or 20 for the slow command.
                    Task.Delay(isSlow ? 20000 : 5000).Wait();

                    // A new source must exist before BeginConnect, because the handler drops
                    // events while the field is null and a completed source cannot be reused.
                    taskCompletationSourceConnected = new TaskCompletionSource<bool>();

                    ThreadManager.InvokeOnMainThread(() => UpdatePercentage(40, UIResources.loadConnectionIxtarioToMetatrader));

                    MetaTraderApiManager.BeginConnect(string.Empty, 0, string.Empty, out disconnectionError, SettingsManager.Options.MetatraderPort);

                    // .Result blocks this worker until ShowMetatraderTIDStatus completes the
                    // source with true or false.
                    if (taskCompletationSourceConnected.Task.Result)
                    {
                        try
                        {
                            // An empty server name is turned into an exception so it shares the
                            // catch below with a failing call; both show the not-connected
                            // message.
                            if (string.IsNullOrEmpty(MetaTraderApiManager.GetAccountServer()))
                            {
                                throw new Exception();
                            }
                        }
                        catch
                        {
                            ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblYourTradingAccountIsNotConnected));
                            return;
                        }

                        string pair = MetaTraderApiManager.GetFirstEnabledPair();

                        // No enabled pair is treated the same as an unconnected account.
                        if (pair == null)
                        {
                            ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblYourTradingAccountIsNotConnected));
                            return;
                        }

                        ThreadManager.InvokeOnMainThread(() => UpdatePercentage(50, UIResources.loadShowAllPairIntoMetatrader));

                        MetaTraderApiManager.ShowAllSymbols();

                        // A true result from IsPairDisabled(false) starts the repair cycle. It
                        // opens a chart for the first enabled pair and calls IsPairDisabled(true),
                        // then repeats the settings launch and the restart before connecting
                        // again.
                        if (MetaTraderApiManager.IsPairDisabled(false))
                        {
                            MetaTraderApiManager.ShowChart(pair, true);

                            ThreadManager.InvokeOnMainThread(() => UpdatePercentage(60, UIResources.loadReconnectingMtApi));

                            MetaTraderApiManager.IsPairDisabled(true);

                            Task.Delay(isSlow ? 20000 : 5000).Wait();

                            // The running terminal is killed so the settings launch below can
                            // apply the design file written earlier again.
                            MetaTraderApiManager.KillProcessSynchronous(metaTraderProcess);

                            settingsProcess = Process.Start(SelectedMetatraderPath.MetatraderExecutablePath, pathFile);

                            while (string.IsNullOrEmpty(settingsProcess.MainWindowTitle))
                            {
                                Task.Delay(100).Wait();
                                settingsProcess.Refresh();
                            }

                            MetaTraderApiManager.KillProcessSynchronous(settingsProcess);

                            metaTraderProcess = Process.Start(SelectedMetatraderPath.MetatraderExecutablePath);

                            while (string.IsNullOrEmpty(metaTraderProcess.MainWindowTitle))
                            {
                                Task.Delay(100).Wait();
                                metaTraderProcess.Refresh();
                            }

                            Task.Delay(isSlow ? 20000 : 5000).Wait();

                            ThreadManager.InvokeOnMainThread(() => UpdatePercentage(70, UIResources.loadReconnectingMtApi));

                            // Fresh source for the second BeginConnect, since the first one is
                            // already completed.
                            taskCompletationSourceConnected = new TaskCompletionSource<bool>();

                            MetaTraderApiManager.BeginConnect(string.Empty, 0, string.Empty, out disconnectionError, SettingsManager.Options.MetatraderPort);

                            bool result = taskCompletationSourceConnected.Task.Result;

                            if (result)
                            {
                                ThreadManager.InvokeOnMainThread(() => UpdatePercentage(80, UIResources.loadGenerationAlias));

                                // Alias generation runs before the save, so the saved settings
                                // include its result.
                                WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);

                                SettingsManager.SaveSettings();

                                ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblSuccess));
                            }
                            else
                            {
                                ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblConnectionFailed));
                            }
                        }
                        else
                        {
                            // No pair reported as disabled: skip the repair cycle and go straight
                            // to alias generation.
                            ThreadManager.InvokeOnMainThread(() => UpdatePercentage(80, UIResources.loadGenerationAlias));

                            WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);

                            SettingsManager.SaveSettings();

                            ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblSuccess));
                        }
                    }
                    else
                    {
                        ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.lblConnectionFailedVerifyBrokerIsConnected));
                    }
                }
                catch (IOException exception)
                {
                    // IOException is caught before the general handler and shows a fixed message
                    // in red instead of the exception text.
                    Logger.Log(exception);

                    ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, UIResources.msgLegacyEnabled, true));
                }
                catch (Exception exception)
                {
                    Logger.Log(exception);

                    // Any other failure shows its own message in red.
                    ThreadManager.InvokeOnMainThread(() => UpdatePercentage(100, exception.Message, true));
                }
                finally
                {
                    // Runs on every exit, including the early returns. It clears the flag set
                    // before DisconnectClient, detaches the state handler so later connection
                    // events no longer reach this view model, and tells listeners the script has
                    // stopped.
                    MetaTraderApiManager.DisconnectedbyUser = false;

                    MetaTraderApiManager.ConnectionStateChanged -= ShowMetatraderTIDStatus;

                    ScriptIsRunning?.Invoke(false);
                }
            }
        }

        #endregion

        #endregion
    }
}
