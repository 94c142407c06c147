/*
 * Shows the splash window with an image loaded from a relative path at a fixed width.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WellaVo.Windows
{
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
            string imagePath = "";
            imagePath = "../WellaVo/Media/splash_win_8.48.0.png";
            // The converter turns the path string into an image source for the icon.
            icon.Source = new ImageSourceConverter().ConvertFromString(imagePath) as ImageSource;
            icon.Width = 500;
        }
    }
}
