/*
 * Tutorial control code-behind whose constructor just loads the markup-defined content.
 */
using WellaVo.ViewModel.Views;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    /// <summary>
    /// Interaction logic for TransfertChatView.xaml
    /// </summary>
    public partial class TransfertChatView : UserControl
    {
        public TransfertChatView()
        {
            // Named elements from the markup stay null until this call has run.
            InitializeComponent();
        }
    }
}
