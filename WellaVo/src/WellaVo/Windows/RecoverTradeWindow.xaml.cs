using MahApps.Metro.Controls;


namespace WellaVo.Windows
{
    /// <summary>
    /// Lógica de interacción para RecoverTradeWindow.xaml
    /// </summary>
    public partial class RecoverTradeWindow : MetroWindow
    {
        /// <summary>
        /// All behaviour for this window comes from its XAML.
        /// </summary>
        public RecoverTradeWindow()
        {
            InitializeComponent();
        }
    }
}
