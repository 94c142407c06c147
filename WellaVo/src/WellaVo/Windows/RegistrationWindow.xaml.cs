/*
 * Code-behind for the registration window: it creates its view model with the shared MahApps
 * dialog coordinator and closes the window when the view model raises its close event, queued
 * through the dispatcher.
 */
using WellaVo.ViewModel;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Логика взаимодействия для RegistrationWindow.xaml
    /// </summary>
    public partial class RegistrationWindow : MahApps.Metro.Controls.MetroWindow
    {
        public RegistrationWindow()
        {
            InitializeComponent();
            DataContext = new RegistrationWindowViewModel(DialogCoordinator.Instance);
            ((RegistrationWindowViewModel)DataContext).OnCloseWindows += () => Dispatcher?.BeginInvoke(new Action(Close));
        }

        private void OnHyperlink(object sender, RoutedEventArgs e)
        {
            // Shell execution lets the operating system open the address with its default handler.
            var psi = new ProcessStartInfo("https://support.example/") { UseShellExecute = true };
            Process.Start(psi);
            e.Handled = true;
        }
    }
}
