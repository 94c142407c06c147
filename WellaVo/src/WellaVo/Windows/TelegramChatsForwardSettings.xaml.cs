/*
 * Code-behind for a settings window that creates its own view model with the shared dialog
 * coordinator and closes itself when that view model raises its close event. On close it clears
 * the dialog registration and removes that handler, so the view model no longer holds a reference
 * to the closed window. Text boxes pass typed input to a shared decimal helper, and another
 * handler rejects non-ASCII characters. The search box shows a background image only while it is
 * empty, and help buttons pass their Tag to a help popup.
 */
using WellaVo.Helper;
using WellaVo.ViewModel;
using WellaVo.Managers;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaVo.Windows
{
    /// <summary>
    /// Logique d'interaction pour TelegramChatsForwardSettings.xaml
    /// </summary>
    public partial class TelegramChatsForwardSettings : MetroWindow
    {
        public TelegramChatsForwardSettings()
        {
            InitializeComponent();

            DataContext = new TelegramChatsForwardSettingsViewModel(DialogCoordinator.Instance);

            ((TelegramChatsForwardSettingsViewModel)DataContext).OnCloseWindows += this.OnCloseWindows;
        }

        private void OnCloseWindows()
        {
            // BeginInvoke queues Close on the window's own dispatcher, so the close event can be
            // raised from any thread and Close runs after the current handler returns.
            Dispatcher.BeginInvoke(new Action(Close));
        }

        protected override void OnClosed(EventArgs e)
        {
            // Both cleanups run before base.OnClosed, while DataContext still holds the view model
            // the handler was attached to.
            DialogParticipation.SetRegister(this, null);
            ((TelegramChatsForwardSettingsViewModel)DataContext).OnCloseWindows -= this.OnCloseWindows;
            base.OnClosed(e);
        }

        private void DecimalValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Both validation handlers call the same helper and differ only in the last argument,
            // 2 here and 3 below.
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 2);
        }
        private void DecimalValidationTextBox3(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 3);
        }
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters outside U+0000–U+007F, so "é" is blocked
            // by marking the event handled, while "abc" passes through.
            Regex regex = new Regex(@"[^\u0000-\u007F]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void searchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null or empty box shows the search image as its background, and any text clears
            // it.
            if (string.IsNullOrEmpty(searchBox.Text))
                searchBox.Background = ImageManager.SearchBarImage;
            else
                searchBox.Background = null;
        }

        private void OpenHelpLink(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the sender is a Button whose Tag holds a string.
            if (sender is Button button)
            {
                if (button.Tag is string link)
                {
                    Bot.Helpers.HelpCenterHelper.ShowHelpPopup(link);
                }
            }
        }    
    }
}
