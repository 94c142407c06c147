/*
 * Shows a broker selection window whose SelectAndClose handler only closes it; nothing is read or
 * returned here.
 */
using WellaVo.ViewModel;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;


using System.Windows;

namespace WellaVo.Windows;

/// <summary>
/// Логика взаимодействия для SelectBrockerWindow.xaml
/// </summary>
public partial class SelectBrockerWindow : MetroWindow
{
    public SelectBrockerWindow()
    {
        InitializeComponent();
    }

    private void SelectAndClose(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
