/*
 * WPF user control whose code-behind only builds the content declared in its XAML markup.
 */
using WellaVo.Managers;
using System.Windows;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    public partial class ImageView : UserControl
    {
        public ImageView()
        {
            InitializeComponent();
        }
    }
}
