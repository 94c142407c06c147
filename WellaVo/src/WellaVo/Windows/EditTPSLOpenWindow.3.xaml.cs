/*
 * Subscribes to the view model's close request and filters typed text in the TP_SL number field.
 */
using Botty.Model.Common;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for EditTPSLOpenWindow.xaml
    /// </summary>
    public partial class EditTPSLOpenWindow : MetroWindow
    {
        public EditTPSLOpenWindow()
        {
            InitializeComponent();

            var vm = DataContext as EditTPSLOpenViewModel;
            if (vm != null)
                vm.OnCloseWindows += Vm_OnCloseWindows;
        }

        private void Vm_OnCloseWindows()
        {
            // BeginInvoke queues Close on the window's dispatcher thread, so the view model may
            // raise the event from another thread, and the close happens asynchronously.
            Dispatcher.BeginInvoke((Action)Close);
        }

        private void TP_SL_Number_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var reg = new Regex("^[0-9]");
            e.Handled = !reg.IsMatch(e.Text);
        }
    }
}
