/*
 * Hosts the legacy MetaTrader wizard view and closes when its button is clicked. That button is
 * enabled or disabled whenever the view model raises ScriptIsRunning.
 */
using System.Windows;
using WellaVo.Managers;
using WellaVo.Views.Tutorial;
using WellaVo.ViewModel.Views;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Lógica de interacción para MetatraderLegacyWizardWindow.xaml
    /// </summary>
    public partial class MetatraderLegacyWizardWindow : MetroWindow
    {
        public MetatraderLegacyWizardWindow()
        {
            InitializeComponent();


            if (ContentControl.Content is MetatraderLegacyWizardView view)
            {
                if (view.DataContext is MetatraderLegacyWizardViewModel model)
                {
                    // Removing the handler before adding it keeps a single subscription even if it
                    // was already attached.
                    model.ScriptIsRunning -= ModelOnOnClose;
                    model.ScriptIsRunning += ModelOnOnClose;
                }
            }
        }

        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        

        private void ModelOnOnClose(bool skipButtonBlocked)
        {
            // The change is made through the main-thread invoker, because WPF controls must be
            // updated on their own thread; true disables the button.
            ThreadManager.InvokeOnMainThread(() =>
            {
                Button.IsEnabled = !skipButtonBlocked;
            });
        }
    }
}
