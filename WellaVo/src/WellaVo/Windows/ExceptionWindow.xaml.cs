/*
 * Passes the given exception to the view model created in XAML and closes the window when that
 * view model asks.
 */
using System;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : MetroWindow
    {
        public ExceptionWindow(Exception ex)
        {
            InitializeComponent();

            // Without this view model type, neither the exception nor the close handler is wired.
            if(DataContext is ExceptionWindowViewModel vm)
            {
                vm.OnCloseWindows += () =>
                {
                    Dispatcher.BeginInvoke(new Action(this.Close));
                };
                vm.Exception = ex;
            }
        }
    }
}
