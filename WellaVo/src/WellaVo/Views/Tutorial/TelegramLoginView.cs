/*
 * Tutorial control code-behind with no logic beyond loading its markup.
 */
using WellaVo.ViewModel.Views;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    /// <summary>
    /// Interaction logic for TelegramLoginView.xaml
    /// </summary>
    public partial class TelegramLoginView : UserControl
    {
        public TelegramLoginView()
        {
            // InitializeComponent builds the markup content, so named elements are usable only
            // after it runs.
            InitializeComponent();
        }
    }
}
