/*
 * Shows an exception: the constructor hands it to the view model, which can later ask the window
 * to close, and sets a warning icon.
 */
using Botty.Model.Common;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using System;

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

            var vm = DataContext as ExceptionWindowViewModel;
            if (vm != null)
            {
                vm.OnCloseWindows += Vm_OnCloseWindows;
                // The exception is stored only when DataContext is an ExceptionWindowViewModel;
                // otherwise ex is ignored.
                vm.Exception = ex;
            }
            // The pack URI loads the image as a resource from the ProjectBotty assembly, and the
            // icon is then set to 25 units wide.
            icon.Source = (new System.Windows.Media.ImageSourceConverter()).ConvertFromString("pack://application:,,,/ProjectBotty;component/Images/icon-warn.png") as System.Windows.Media.ImageSource;
            this.icon.Width = 25;
        }

        private void Vm_OnCloseWindows()
        {
            Dispatcher.BeginInvoke((Action)Close);
        }
    }
}
