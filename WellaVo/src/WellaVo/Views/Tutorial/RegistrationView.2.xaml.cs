/*
 * Tutorial control code-behind whose button click opens a web page in the system browser.
 */
using WellaVo.Helpers;
using WellaVo.ViewModel.Views;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    public partial class RegistrationView : UserControl
    {
        public RegistrationView()
        {
            InitializeComponent();
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            // Shell execution is needed so the address opens in the default browser.
            Process.Start(new ProcessStartInfo("https://registration.example/") { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
