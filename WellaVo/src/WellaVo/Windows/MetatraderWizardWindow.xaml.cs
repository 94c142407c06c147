/*
 * Hosts the MetaTrader wizard view and closes itself when the view's model raises OnClose.
 */
using WellaVo.Views.Tutorial;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Lógica de interacción para MetatraderWizardWindow.xaml
    /// </summary>
    public partial class MetatraderWizardWindow : MetroWindow
    {
        public MetatraderWizardWindow()
        {
            InitializeComponent();
            // If the content is not that view, or its DataContext is not that model, no close
            // handler is attached.
            if (ContentControl.Content is MetatraderWizardView view)
            {
                if (view.DataContext is ViewModel.Views.MetatraderWizardViewModel model)
                {
                    model.OnClose += CloseWindows;
                }
            }
        }

        void CloseWindows()
        {
            Close();
        }
    }
}
