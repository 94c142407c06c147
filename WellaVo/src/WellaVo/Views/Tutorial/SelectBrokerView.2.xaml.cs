/*
 * Tutorial control code-behind that only loads its markup and adds no logic.
 */
using WellaVo.ViewModel.Views;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    public partial class SelectBrokerView : UserControl
    {
        public SelectBrokerView()
        {
            InitializeComponent();
        }
    }
}
