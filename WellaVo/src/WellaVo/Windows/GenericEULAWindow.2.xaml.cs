/*
 * Shows a EULA view in a window and turns the view model's accept or deny event into a true or
 * false dialog result, then closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using WellaVo.ViewModel.Views;
using WellaVo.Views.Tutorial;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for GenericEULAWindow.xaml
    /// </summary>
    public partial class GenericEULAWindow : MetroWindow
    {
        public GenericEULAWindow(string title, string eula)
        {
            InitializeComponent();
            Title = title;
            ContentControl.Content = new GenericEULAView(eula);
            // If the view's DataContext is not a GenericEULAViewModel, no handlers are attached,
            // so neither choice closes the window or sets a result.
            GenericEULAView GenericEULAView = ContentControl.Content as GenericEULAView;
            if (GenericEULAView == null)
                return;

            GenericEULAViewModel viewModel = GenericEULAView.DataContext as GenericEULAViewModel;

            if (viewModel == null)
                return;

            viewModel.OnAccept += Control_OnAccept;
            viewModel.OnDeny += Control_OnDeny;
        }

        private void Control_OnAccept()
        {
            // Setting DialogResult in WPF needs the window opened with ShowDialog, which then
            // returns this value to the caller.
            DialogResult = true;
            Close();
        }

        private void Control_OnDeny()
        {
            DialogResult = false;
            Close();
        }
    }
}
