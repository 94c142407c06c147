using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Input;

namespace WellaVo.Windows
{
    /// <summary>
    /// Logique d'interaction pour TutorialWindow.xaml
    /// </summary>
    public partial class TutorialWindow : MetroWindow
    {
        public TutorialWindow(TutorialSteps step)
        {
            InitializeComponent();

            // The view model comes from the XAML DataContext. If it is missing, the step,
            // coordinator and close handler are never set.
            TutorialViewModel model = DataContext as TutorialViewModel;

            if (model != null)
            {
                model.SetState(step);
                model.SetDialogCoordinator(DialogCoordinator.Instance);
                model.OnCloseWindows += this.OnCloseWindows;
                // However the window is left (Skip, Finish, Continue later or closed), the step's
                // view model is released, so a left Telegram step no longer creates the bot later.
                this.Closed += (_, _) => (model.Control.DataContext as IDisposable)?.Dispose();
            }

            // While KeepFocus is true, the window reactivates itself every time it loses focus.
            this.Deactivated += keepFocusEvent;
        }

        private TutorialViewModel ViewModel
        {
            get { return DataContext as TutorialViewModel; }
        }

        private void OnCloseWindows()
        {
            Dispatcher.BeginInvoke(new Action(Close));
        }

        private void ApplicationTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void keepFocusEvent(object sender, EventArgs e)
        {
            // This throws if DataContext is not a TutorialViewModel.
            if (ViewModel.KeepFocus)
            {
                Activate();
            }
        }
    }
}
