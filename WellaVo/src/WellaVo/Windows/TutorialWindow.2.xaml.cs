/*
 * Hosts the tutorial in a window whose view model is the DataContext present after
 * InitializeComponent. The constructor hands that model the shared dialog coordinator and its
 * starting step, and closes the window when the model raises OnCloseWindows. The window can be
 * dragged with the left mouse button, and it re-activates itself whenever it loses activation
 * while the model's KeepFocus flag is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for TutorialWindow.xaml
    /// </summary>
    public partial class TutorialWindow : MetroWindow
    {
        public TutorialWindow(TutorialSteps step)
        {
            this.InitializeComponent();
            // The DataContext is read after InitializeComponent; if it is not a TutorialViewModel,
            // no view-model wiring happens.
            var vm = this.DataContext as TutorialViewModel;
            if (vm != null)
            {
                vm.SetDialogCoordinator(DialogCoordinator.Instance);
                vm.SetState(step);
                vm.OnCloseWindows += () =>
                {
                    // Close is queued on the window's dispatcher, so it runs on the UI thread
                    // after the current handler returns.
                    base.Dispatcher.BeginInvoke(new Action(this.Close));
                };
            }
            this.MouseMove += delegate(object _, MouseEventArgs args)
            {
                if (args.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove is only valid while the left button is down, hence the check.
                    this.DragMove();
                }
            };
            base.Deactivated += delegate(object _, EventArgs args)
            {
                // Re-activates the window each time it loses activation, while KeepFocus is set
                // on the view model.
                if (this.ViewModel.KeepFocus)
                {
                    base.Activate();
                }
            };
        }

        private TutorialViewModel ViewModel
        {
            get
            {
                return this.DataContext as TutorialViewModel;
            }
        }
    }
}
