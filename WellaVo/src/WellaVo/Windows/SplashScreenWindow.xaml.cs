using System.Windows;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for SplashScreenWindow
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            // Only loads the markup; the window has no code of its own.
            InitializeComponent();
        }
    }
}
