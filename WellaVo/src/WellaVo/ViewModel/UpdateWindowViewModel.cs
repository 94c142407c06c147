/*
 * Runs the update window's download: both commands call Download, which fetches a zip from
 * DownloadUrl into the temp folder on a worker thread. WebClient progress and completion events
 * are posted back to the UI thread through ThreadManager. With DownloadAndInstallCommand, the
 * updater executable is extracted from the archive and run, and the worker waits for it to exit.
 * With DownloadCommand, Explorer is only opened on the zip. DownloadEnabled and
 * ProgressBarVisibility are switched before and after the worker task, and the task logs its own
 * exceptions, so the UI is always restored when it ends.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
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
    private string _changelog;
    private string _currentVersion;
    private ICommand _downloadAndInstallCommand;
    private ICommand _downloadCommand;
    private bool _downloadEnabled;
    private string _downloadUrl;
    private bool _isIndeterminate;
    private string _newVersion;
    private double _percentage;
    private Visibility _progressBarVisibility;

    public UpdateWindowViewModel()
    {
        // These are the idle values that Download sets again when it finishes: bar hidden, buttons
        // enabled.
        ProgressBarVisibility = Visibility.Hidden;
        DownloadEnabled = true;
    }

    #region Properties

    public string Changelog
    {
        get => _changelog;
        set
        {
            _changelog = value;
            OnPropertyChanged();
        }
    }

    public string CurrentVersion
    {
        get => _currentVersion;
        set
        {
            _currentVersion = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Created on first read and then cached; openFile takes its default of true, so this command
    /// extracts and runs the updater.
    /// </summary>
    public ICommand DownloadAndInstallCommand => _downloadAndInstallCommand ??= new CommandHandler(async () => await Download());

    /// <summary>
    /// Passes openFile false, so the zip is only shown in Explorer; that branch returns before the
    /// temp folder is deleted, so the file stays on disk.
    /// </summary>
    public ICommand DownloadCommand => _downloadCommand ??= new CommandHandler(async () => await Download(false));

    public bool DownloadEnabled
    {
        get => _downloadEnabled;
        set
        {
            _downloadEnabled = value;
            OnPropertyChanged();
        }
    }

    public string DownloadUrl
    {
        get => _downloadUrl;
        set
        {
            _downloadUrl = value;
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

    public string NewVersion
    {
        get => _newVersion;
        set
        {
            _newVersion = value;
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

    #endregion

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling setter's name, so each setter announces its own
    /// property without passing a string.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private async Task Download(bool openFile = true)
    {
        // Set on the caller's thread before the worker starts; IsIndeterminate false makes the bar
        // show the real percentage during the transfer.
        ProgressBarVisibility = Visibility.Visible;
        IsIndeterminate = false;
        DownloadEnabled = false;
        await Task.Run(async () =>
        {
            try
            {
                string tempFolder = SettingsManager.TempFolderPath;

                WebClient? client = null;
                try
                {
                    client = new WebClient();
                    client.DownloadProgressChanged += OnProgressChanged;
                    // The completion callback runs on the UI thread, so the worker must wait on
                    // this event before it reads success, which only that callback writes.
                    ManualResetEvent done = new(false);
                    bool success = false;
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(async (_, a) =>
                    {
                        await ThreadManager.InvokeOnMainThreadAsync(() =>
                        {
                            Percentage = 100;
                            IsIndeterminate = true;
                            // Only a cancelled transfer counts as failure here; Percentage 100
                            // with IsIndeterminate true turns the bar into a busy animation while
                            // the archive is handled.
                            success = a.Cancelled == false;
                            done.Set();
                        });
                    });
                    // The name is a random file name with .zip added, e.g. ab12cd34.ef5 becomes
                    // ab12cd34.ef5.zip inside the temp folder.
                    string? fileName = Path.Combine(tempFolder, $"{Path.GetRandomFileName()}.zip");
                    // Replace changes every "main/" in the URL, e.g. .../main/pkg.zip is fetched
                    // as .../master/pkg.zip.
                    await client.DownloadFileTaskAsync(DownloadUrl.Replace("main/", "master/"), fileName);
                    // Waits at most three minutes for the callback; after a timeout, success is
                    // still false, so nothing is opened or run and the temp folder is deleted.
                    done.WaitOne(TimeSpan.FromMinutes(3));
                    if (success)
                    {
                        if (openFile == false)
                        {
                            Process.Start("explorer.exe", $"/select, \"{fileName}\"");
                            return;
                        }

                        using ZipArchive fileToZip = ZipFile.OpenRead(fileName);
                        string? updater = null;
                        // An entry is taken only if its name contains the updater executable's
                        // name and its path contains updater/desktop; the path test ignores case
                        // because the path is lowercased first.
                        foreach (ZipArchiveEntry entry in fileToZip.Entries)
                        {
                            if (entry.Name.Contains("Botty.Updater.exe"))
                            {
                                // The entry's path inside the archive is resolved under the temp
                                // folder, e.g. Updater/Desktop/<exe> becomes
                                // <temp>/Updater/Desktop/<exe>; the folders are created if they
                                // are missing.
                                string? fullPath = Path.GetFullPath(Path.Combine(tempFolder, entry.FullName));
                                if (entry.FullName.ToLower().Contains("updater/desktop") == false)
                                {
                                    continue;
                                }

                                if (fullPath.Contains("Botty.Updater.exe"))
                                {
                                    updater = fullPath;
                                    if (Directory.Exists(Path.GetDirectoryName(updater)) == false)
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(updater)!);
                                    }

                                    // Extraction happens only when the resolved path still starts
                                    // with the temp folder, so an entry whose path leaves it
                                    // through .. is not written. The loop stops after the first
                                    // file is extracted. ExtractToFile does not overwrite, so an
                                    // existing file makes it throw, and the outer catch logs that.
                                    if (fullPath.StartsWith(tempFolder, StringComparison.Ordinal))
                                    {
                                        entry.ExtractToFile(fullPath);
                                        break;
                                    }
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(updater) == false)
                        {
                            // Blocks the worker until the updater exits, so the folder delete
                            // below cannot remove files the updater is still using.
                            Process.Start(updater)!.WaitForExit();
                        }
                    }

                    // Removes the whole temp folder recursively, including the zip and the
                    // extracted updater.
                    Directory.Delete(tempFolder, true);
                }
                finally
                {
                    client?.Dispose();
                    client = null;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        });
        DownloadEnabled = true;
        ProgressBarVisibility = Visibility.Hidden;
    }

    /// <summary>
    /// Must be async void to match the event signature; each report is posted to the UI thread, and
    /// WebClient does not wait for it.
    /// </summary>
    private async void OnProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        await ThreadManager.InvokeOnMainThreadAsync(() => { Percentage = e.ProgressPercentage; });
    }
}
