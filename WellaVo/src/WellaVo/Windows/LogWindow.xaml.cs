/*
 * Shows the program's log messages live and lets the user turn logging to a file on or off. The
 * window subscribes to Logger.OnLog when it is built and unsubscribes when it closes. Each message
 * is appended to the text box on a new line.
 */
using System;
using System.Windows.Controls;
using WellaVo.Managers;
using MahApps.Metro.Controls;
using System.Windows;
using WellaVo.Settings;

namespace WellaVo.Windows
{
    /// <summary>
    /// Lógica de interacción para LogWindow.xaml
    /// </summary>
    public partial class LogWindow : MetroWindow
    {
        public LogWindow()
        {
            Logger.OnLog += OnLogReceived;

            InitializeComponent();
            CheckBox.IsChecked = SettingsManager.Options.LogToFileEnabled;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detaching here stops messages from reaching a closed window and releases the event's
            // reference to it.
            Logger.OnLog -= OnLogReceived;

            base.OnClosing(e);
        }

        private void OnLogReceived(string log)
        {
            // The append is queued on the application dispatcher so the text box is only touched
            // on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                LogText.Text = LogText.Text+Environment.NewLine+log;

            });
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so a null state leaves the saved setting unchanged.
            if (CheckBox.IsChecked != null)
            {
                SettingsManager.Options.LogToFileEnabled = CheckBox.IsChecked.Value;
                SettingsManager.SaveSettings();
            }
        }
    }
}
