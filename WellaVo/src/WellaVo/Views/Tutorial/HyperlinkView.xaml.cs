/*
 * Code-behind whose constructor only loads the control's XAML markup; it adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;
using WellaVo.Interfaces;

namespace WellaVo.Views.Tutorial
{
    public partial class HyperlinkView : UserControl
    {
        public HyperlinkView()
        {
            InitializeComponent();
        }
    }
}
