/*
 * WPF user control with no code-behind logic; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;


namespace WellaVo.Views.Tutorial
{
    public partial class LanguageSettingsView : UserControl
    {
        public LanguageSettingsView()
        {
            InitializeComponent();
        }
    }
}
