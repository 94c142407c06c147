/*
 * Shows log lines as Logger raises them and lets the user turn file logging on or off, saving the
 * settings at each change. The handler attached in the constructor is detached in OnClosing, so a
 * closed window stops receiving text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WellaVo.Managers;
using WellaVo.Settings;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for LogWindow.xaml
    /// </summary>
    public partial class LogWindow : MetroWindow
    {
        public LogWindow()
        {
            InitializeComponent();


            CheckBox.IsChecked = SettingsManager.Options.LogToFileEnabled;


            Logger.OnLog += Logger_OnLog;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Logger.OnLog -= Logger_OnLog;
            base.OnClosing(e);
        }

        private void Logger_OnLog(string text)
        {
            // OnLog may fire on any thread, so the append is queued onto the UI thread. Each line
            // is prefixed with a newline, so the text starts with a blank line.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                LogText.Text += Environment.NewLine + text;
            });
        }

        private void LogToFile_ValueChanged(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) checkbox leaves the stored setting unchanged.
            if (!CheckBox.IsChecked.HasValue)
                return;

            SettingsManager.Options.LogToFileEnabled = CheckBox.IsChecked.Value;
            SettingsManager.SaveSettings();
        }
    }
}
