/*
 * Code-behind for SelectBrockerWindow: it loads its XAML and closes the window when OnClose fires.
 */
using System.Windows;

namespace WellaVo.Windows
{
    public partial class SelectBrockerWindow
    {
        public SelectBrockerWindow()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
