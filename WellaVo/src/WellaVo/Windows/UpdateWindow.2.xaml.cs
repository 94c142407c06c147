/*
 * Shows an update prompt. The second constructor fills the view model that InitializeComponent
 * supplies with both versions, the download link and the changelog.
 */
using System;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : MetroWindow
    {
        public UpdateWindow()
        {
            this.InitializeComponent();
        }
        public UpdateWindowViewModel ViewModel => DataContext as UpdateWindowViewModel;

        public UpdateWindow(Version currentVersion,TelverexUpdateModel model)
        {
            this.InitializeComponent();
            ViewModel.CurrentVersion = currentVersion.ToString(3);
            ViewModel.NewVersion = model.GetVersion().ToString(3);
            ViewModel.DownloadUrl = model.LinkLDS;
            ViewModel.Changelog = model.Changelog;
        }
    }
}
