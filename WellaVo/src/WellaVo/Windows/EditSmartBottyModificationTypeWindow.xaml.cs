/*
 * Hosts an editor for a SmartBottyModificationType in a MetroWindow whose view model is built in
 * code from the given value. The window closes itself when that view model raises OnCloseWindows,
 * and buttons that carry a string Tag open the matching help popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Bot.Helpers;
using WellaVo.Model.Enums;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for EditSmartBottyModificationTypeWindow.xaml
    /// </summary>
    public partial class EditSmartBottyModificationTypeWindow : MetroWindow
    {
        public EditSmartBottyModificationTypeWindow(SmartBottyModificationType type)
        {
            InitializeComponent();
            this.DataContext = new WellaVo.ViewModel.EditSmartBottyModificationTypeViewModel(type);

            var viewModel = (WellaVo.ViewModel.EditSmartBottyModificationTypeViewModel)DataContext;
            viewModel.OnCloseWindows += () =>
            {
                // BeginInvoke queues Close on the window's own dispatcher thread, so the event may
                // be raised from any thread.
                Dispatcher.BeginInvoke(new Action(Close));
            };
        }

        private void UIElement_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // Buttons without a string Tag are ignored, so no popup opens for them.
            if (sender is Button button && button.Tag is string key)
            {
                HelpCenterHelper.ShowHelpPopup(key);
            }
        }
    }
}
