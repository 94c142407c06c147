/*
 * Hosts the Telegram chat-forwarding settings window and pairs it with its view model through the
 * data context. The view model asks the window to close by raising OnCloseWindows. Closing undoes
 * the pairing in order: dialog registration, data context, event handler, then disposal. Text
 * boxes filter typed input through a shared decimal helper, and the search box shows a background
 * image while it is empty.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using WellaVo.Managers;
using WellaVo.ViewModel;
using System;
using System.Windows;
using WellaVo.Helper;
using System.Windows.Input;
using System.Windows.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for TelegramChatsForwardSettings.xaml
    /// </summary>
    public partial class TelegramChatsForwardSettings : MetroWindow
    {
        public TelegramChatsForwardSettings()
        {
            InitializeComponent();

            this.DataContext = new TelegramChatsForwardSettingsViewModel(DialogCoordinator.Instance);
            TelegramChatsForwardSettingsViewModel telegramChatsForwardSettingsViewModel =
                (TelegramChatsForwardSettingsViewModel)this.DataContext;
            telegramChatsForwardSettingsViewModel.OnCloseWindows += CloseWindow;
        }

        void CloseWindow()
        {
            // BeginInvoke queues Close on the window's dispatcher, so the view model can raise the
            // event from any thread.
            Dispatcher.BeginInvoke((Action)this.Close);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The view model is read before the data context is cleared below; otherwise the cast
            // would give null, and the unsubscribe and Dispose calls would throw.
            TelegramChatsForwardSettingsViewModel telegramChatsForwardSettingsViewModel =
                (TelegramChatsForwardSettingsViewModel)this.DataContext;
            DialogParticipation.SetRegister(this, null);
            this.DataContext = null;
            telegramChatsForwardSettingsViewModel.OnCloseWindows -= CloseWindow;
            telegramChatsForwardSettingsViewModel.Dispose();
            base.OnClosed(e);
        }

        private void SearchBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 11);
        }

        private void ContentData_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 9);
        }

        private void SearchBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The background image shows only while the box is empty, so it never sits behind
            // typed text.
            if (string.IsNullOrEmpty(searchBox.Text))
            {
                searchBox.Background = ImageManager.SearchBarImage;
            }
            else
            {
                searchBox.Background = null;
            }
        }
    }
}
