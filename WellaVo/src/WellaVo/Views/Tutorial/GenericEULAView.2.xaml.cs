/*
 * Shows a licence text by binding the control to a view model built from the given string.
 */
using System.Windows.Controls;
using WellaVo.ViewModel.Views;

namespace WellaVo.Views.Tutorial
{
    /// <summary>
    /// Interaction logic for GenericEULAView.xaml
    /// </summary>
    public partial class GenericEULAView : UserControl
    {
        public GenericEULAView(string eula)
        {
            this.InitializeComponent();
            this.DataContext = new GenericEULAViewModel(eula);
        }
    }
}
