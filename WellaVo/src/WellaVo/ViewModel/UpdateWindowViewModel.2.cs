/*
 * Downloads an installer from DownloadUrl into the temp folder and can start it. Both commands go
 * through RunUpdateAsync, which disables downloading, shows the progress bar, runs the download on
 * a thread-pool thread and restores both when that work ends. WebClient events are posted to the
 * main thread through ThreadManager to update Percentage and IsIndeterminate. A ManualResetEvent
 * lets the worker wait until the completion handler has recorded whether the download was
 * cancelled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Settings;

namespace WellaVo.ViewModel;

public class UpdateWindowViewModel : INotifyPropertyChanged
{
#region Fields

        private string changelog;
        private string currentVersion;
        private ICommand downloadAndInstallCommand;
        private ICommand downloadCommand;
        private bool downloadEnabled;
        private string downloadUrl;
        /// <summary>
        /// RunUpdateAsync sets this before the download starts, and DownloadUpdateAsync reads it
        /// afterwards to decide whether to run the saved file.
        /// </summary>
        private bool installAfterDownload;
        private bool isIndeterminate;
        private string newVersion;
        /// <summary>
        /// This holds progress from 0 to 100, taken from WebClient's ProgressPercentage and forced
        /// to 100 on completion.
        /// </summary>
        private double percentage;
        private Visibility progressBarVisibility;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor starts in the same state that RunUpdateAsync restores after a download:
        /// downloading enabled and the progress bar hidden.
        /// </summary>
        public UpdateWindowViewModel()
        {
            this.DownloadEnabled = true;
            this.ProgressBarVisibility = Visibility.Hidden;
        }

        #endregion

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        public string Changelog
        {
            get
            { return this.changelog; }

            set
            {
                this.changelog = value;
                this.OnPropertyChanged();
            }
        }

        public string CurrentVersion
        {
            get
            { return this.currentVersion; }

            set
            {
                this.currentVersion = value;
                this.OnPropertyChanged();
            }
        }

        public ICommand DownloadAndInstallCommand
        {
            get
            {
                // The command is created on first read and cached, so every read returns the same
                // instance.
                return this.downloadAndInstallCommand
                       ?? (this.downloadAndInstallCommand = new CommandHandler(this.DownloadAndInstall));
            }
        }

        public ICommand DownloadCommand
        {
            get
            {
                return this.downloadCommand
                       ?? (this.downloadCommand = new CommandHandler(this.Download));
            }
        }

        public bool DownloadEnabled
        {
            get
            { return this.downloadEnabled; }

            set
            {
                this.downloadEnabled = value;
                this.OnPropertyChanged();
            }
        }

        public string DownloadUrl
        {
            get
            { return this.downloadUrl; }

            set
            {
                this.downloadUrl = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsIndeterminate
        {
            get
            { return this.isIndeterminate; }

            set
            {
                this.isIndeterminate = value;
                this.OnPropertyChanged();
            }
        }

        public string NewVersion
        {
            get
            { return this.newVersion; }

            set
            {
                this.newVersion = value;
                this.OnPropertyChanged();
            }
        }

        public double Percentage
        {
            get
            { return this.percentage; }

            set
            {
                this.percentage = value;
                this.OnPropertyChanged();
            }
        }

        public Visibility ProgressBarVisibility
        {
            get
            { return this.progressBarVisibility; }

            set
            {
                this.progressBarVisibility = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass nothing. With no
        /// subscribers, no event is raised.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged == null) return;

            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private async Task RunUpdateAsync(bool install = true)
        {
            this.ProgressBarVisibility = Visibility.Visible;
            this.DownloadEnabled = false;
            this.IsIndeterminate = false;
            this.installAfterDownload = install;

            // Task.Run unwraps the returned Task, so this await lasts until the whole download and
            // any install have finished. The blocking waits inside stay off the calling thread.
            await Task.Run(() => this.DownloadUpdateAsync());

            // DownloadUpdateAsync catches its own exceptions, so these lines also run after a
            // failed download.
            this.DownloadEnabled = true;
            this.ProgressBarVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// This method returns void, so the command cannot await it and nothing observes its
        /// completion.
        /// </summary>
        private async void DownloadAndInstall()
        {
            await this.RunUpdateAsync(true);
        }

        private async void Download()
        {
            await this.RunUpdateAsync(false);
        }

        private async Task DownloadUpdateAsync()
        {
            try
            {
                bool downloadSucceeded = false;
                // The completion handler signals this event on the main thread, which lets the
                // worker wait until downloadSucceeded has been written.
                ManualResetEvent downloadCompleted = new ManualResetEvent(false);
                string directoryPath = SettingsManager.TempFolderPath;
                // A random file name with .exe appended keeps each download from clashing with an
                // earlier one in the same folder.
                string fullName = Path.Combine(directoryPath, Path.GetRandomFileName() + ".exe");
                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadProgressChanged += this.OnDownloadProgressChanged;
                    // This handler runs when WebClient finishes. Its work is posted to the main
                    // thread, so the bound properties change there.
                    webClient.DownloadFileCompleted += async delegate(object sender, AsyncCompletedEventArgs args)
                    {
                        await ThreadManager.InvokeOnMainThreadAsync(delegate
                        {
                            this.Percentage = 100.0;
                            this.IsIndeterminate = true;
                            // A download counts as succeeded whenever it was not cancelled.
                            downloadSucceeded = !args.Cancelled;
                            downloadCompleted.Set();
                        });
                    };
                    // If the download throws, control jumps to the catch block and skips the
                    // success and delete branches below.
                    await webClient.DownloadFileTaskAsync(this.DownloadUrl, fullName);
                    // The worker waits at most 300000 ms, which is five minutes, for the handler.
                    // On timeout downloadSucceeded is still false, so the delete branch runs.
                    downloadCompleted.WaitOne(300000);

                    if (downloadSucceeded)
                    {
                        // The file is run only for DownloadAndInstall. WaitForExit then holds the
                        // worker, and with it the disabled button and visible progress bar, until
                        // the installer process ends.
                        Process process = this.installAfterDownload ? Process.Start(fullName) : null;
                        if (process != null)
                        {
                            process.WaitForExit();
                        }
                    }
                    else
                    {
                        // This deletes the whole temp folder recursively, not only the downloaded
                        // file.
                        Directory.Delete(directoryPath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the download, the process start or the delete is logged and
                // swallowed, so RunUpdateAsync always resumes.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// WebClient raises this during the download, and each update is posted to the main thread.
        /// For example, a report of 42 sets Percentage to 42.
        /// </summary>
        private async void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            await ThreadManager.InvokeOnMainThreadAsync(delegate
            {
                this.Percentage = e.ProgressPercentage;
            });
        }

#endregion
}
