using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    /// <summary>
    /// Interaction logic for HyperlinkView.xaml
    /// </summary>
    public partial class HyperlinkView : UserControl
    {
        public HyperlinkView()
        {
            // Loads the XAML markup. This view sets no DataContext of its own.
            InitializeComponent();
        }
    }
}
