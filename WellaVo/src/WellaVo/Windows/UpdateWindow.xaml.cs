/*
 * Window that announces an update. The parameterized constructor copies both version strings, the
 * changelog and the download link into the view model taken from DataContext.
 */
using System;
using MahApps.Metro.Controls;
using RestClientIxtario;
using WellaVo.ViewModel;
using WellaVo.WPF;

namespace WellaVo.Windows
{
    public partial class UpdateWindow : MetroWindow
    {
        public UpdateWindow()
        {
            InitializeComponent();
        }

        public UpdateWindow(Version currentVersion, IxtarioUpdateModel model)
        {
            InitializeComponent();

            ViewModel.NewVersion = model.GetVersion().ToString(3);
            ViewModel.CurrentVersion = currentVersion.ToString(3);
            ViewModel.Changelog = model.Changelog;
            ViewModel.DownloadUrl = model.Link;
        }
        public UpdateWindowViewModel? ViewModel => DataContext as UpdateWindowViewModel;
    }
}
