/*
 * Shows the registration form bound to a RegistrationWindowViewModel, closes itself when that view
 * model raises OnCloseWindows, sets the icon from a pack resource and opens a web page from a
 * hyperlink.
 */
using WellaVo.ViewModel;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WellaVo.Windows;

/// <summary>
/// Логика взаимодействия для RegistrationWindow.xaml
/// </summary>
public partial class RegistrationWindow : MetroWindow
{
    const string goldIcon =
        "pack://application:,,,/WellaVo;component/Images/cup-3.ico";

    public RegistrationWindow() : base()
    {
        // The view model is set before InitializeComponent so XAML bindings find it, and Close is
        // queued through the Dispatcher so OnCloseWindows may be raised off the UI thread.
        this.DataContext = new RegistrationWindowViewModel(DialogCoordinator.Instance);
        ((RegistrationWindowViewModel)this.DataContext).OnCloseWindows
        += () => this.Dispatcher?.BeginInvoke(this.Close);
        InitializeComponent();
        // Must follow InitializeComponent, which creates the named icon element.
        this.icon.Source = new ImageSourceConverter().ConvertFromString(goldIcon) as ImageSource;
    }

    void OnHyperlinkClick(object sender, RoutedEventArgs e)
    {
         e.Handled = true;
        // UseShellExecute makes the shell open the address in the default browser instead of
        // running it as a program.
        Process.Start(new ProcessStartInfo("https://www.vendor.example/supports/up-your-authorized-capital-investment-profile/?ref=desktoplicense") { UseShellExecute = true });
    }
}
