/*
 * Shows EULA text under a given title and turns the view model's accept or deny into DialogResult
 * true or false, so the code that opened the window gets the user's answer.
 */
using System.Windows.Controls;
using WellaVo.ViewModel.Views;
using WellaVo.Views.Tutorial;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    public partial class GenericEULAWindow : MetroWindow
    {
        public GenericEULAWindow(string title, string eula)
        {
            InitializeComponent();

            this.Title = title;

            this.ContentControl.Content = new GenericEULAView(eula);
            
            // Accept and deny are only wired when GenericEULAView supplies a GenericEULAViewModel
            // as its DataContext.
            if(ContentControl.Content is GenericEULAView view 
                && view.DataContext is GenericEULAViewModel viewModel)
            {
                viewModel.OnAccept += () =>
                {
                    // WPF lets DialogResult be set only on a window opened with ShowDialog.
                    DialogResult = true;
                    this.Close();
                };

                viewModel.OnDeny += () =>
                {
                    DialogResult = false;
                    this.Close();
                };
            }
        }
    }
}
