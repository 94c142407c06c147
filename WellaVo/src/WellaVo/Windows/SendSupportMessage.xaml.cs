/*
 * Opens an error-report window: the view model becomes the DataContext, receives the exception's
 * text when one is given, and closes the window through the dispatcher.
 */
using System;
using WellaVo.ViewModel;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.Windows
{
    public partial class SendSupportMessage
    {
        public SendSupportMessage(Exception exception)
        {
            InitializeComponent();
            DataContext = new SendSupportErrorMessageWindowViewModel(DialogCoordinator.Instance);
            if (exception != null)
            {
                // ToString includes the exception type, message and stack trace, not only Message.
                ViewModel.Message = exception.ToString();
            }
            ViewModel.OnCloseWindows += () => Dispatcher.BeginInvoke(new Action(Close));
        }

        public SendSupportErrorMessageWindowViewModel ViewModel => DataContext as SendSupportErrorMessageWindowViewModel;
    }
}
