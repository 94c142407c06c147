/*
 * Shows the premium rating dialog for a chat link. It builds the view model from the dialog
 * coordinator, the chat link and the premium link data. When the model raises OnCloseWindows, the
 * window closes with a true result.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using System.Windows;
using WellaVo.Managers;
using WellaVo.ViewModel;
using TelegramWrapper.Model;

namespace WellaVo.Windows
{
    /// <summary>
    /// Lógica de interacción para RatingPremiumWindow.xaml
    /// </summary>
    public partial class RatingPremiumWindow : MetroWindow
    {
        public RatingPremiumWindow(IChatLink chatLink, PremiumLinksV2 link)
        {
            InitializeComponent();
            DataContext = new RatingPremiumWindowViewModel(DialogCoordinator.Instance, chatLink, link);

            RatingPremiumWindowViewModel model = (RatingPremiumWindowViewModel)DataContext;
            model.OnCloseWindows += OnCloseWindows;
        }

        private void OnCloseWindows()
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // Setting DialogResult before Close lets the code that opened this window with
                // ShowDialog receive true.
                DialogResult = true;
            Close();

            });
        }

    }
}
