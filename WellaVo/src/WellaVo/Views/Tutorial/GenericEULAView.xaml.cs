/*
 * Code-behind for a license view: after loading its markup, it binds a view model built from the
 * given text.
 */
using WellaVo.Interfaces;
using WellaVo.ViewModel.Views;
using System.Windows;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    public partial class GenericEULAView : UserControl
    {
        public GenericEULAView(string eula)
        {
            InitializeComponent();
            DataContext = new GenericEULAViewModel(eula);
        }
    }
}
