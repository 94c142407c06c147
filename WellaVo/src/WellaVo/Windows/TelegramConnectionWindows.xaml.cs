/*
 * Code-behind for a window whose view model must already be in DataContext when
 * InitializeComponent returns. The window closes itself through its dispatcher when that model
 * raises its close event. Each password box change is copied into the model's SendCode.
 */
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;

namespace WellaVo.Windows
{
    /// <summary>
    /// Logique d'interaction pour TelegramConnectionWindows.xaml
    /// </summary>
    public partial class TelegramConnectionWindows : MetroWindow
    {
        public TelegramConnectionWindows()
        {
            InitializeComponent();
            // If DataContext is not this view model type, no close handler is attached and the
            // model cannot close the window.
            if (DataContext is TelegramConnectionViewModel model)
            {
                model.OnCloseWindows += OnCloseWindows;
            }
        }

        private void OnCloseWindows()
        {
            Dispatcher.BeginInvoke(new Action(Close));
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext holds any other type.
            if (DataContext != null)
            {
                ((TelegramConnectionViewModel)this.DataContext).SendCode = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }
    }
}
