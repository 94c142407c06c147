/*
 * Tutorial step view whose code only loads its XAML-defined layout.
 */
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
