/*
 * Hosts the update form: it binds a new view model using the shared MahApps dialog coordinator and
 * closes the window when that view model raises OnClose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for UpdateMetatraderWindow.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class UpdateMetatraderWindow : MetroWindow
    {
        public UpdateMetatraderWindow()
        {
            InitializeComponent();
            DataContext = new UpdateMetatraderViewModel(DialogCoordinator.Instance);
            if (DataContext is UpdateMetatraderViewModel vm) vm.OnClose += OnClose;
        }

        private void OnClose()
        {
            // Close is queued on the dispatcher rather than called inline, so it runs after the
            // command handler that raised OnClose has returned.
            Dispatcher.BeginInvoke(new Action(Close));
        }
    }
}
