using MahApps.Metro.Controls;

namespace WellaVo.Windows;

/// <summary>
/// Логика взаимодействия для RecoverTradeWindow.xaml
/// </summary>
public partial class RecoverTradeWindow : MetroWindow
{
    /// <summary>
    /// No code-behind logic; everything is defined in XAML.
    /// </summary>
    public RecoverTradeWindow()
    {
        InitializeComponent();
    }
}
