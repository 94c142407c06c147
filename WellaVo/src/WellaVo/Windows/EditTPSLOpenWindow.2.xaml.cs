/*
 * Closes the window when its view model raises OnCloseWindows, and only lets typed text that
 * starts with a digit into the TP_SL number field.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for EditTPSLOpenWindow.xaml
    /// </summary>
    public partial class EditTPSLOpenWindow : MetroWindow
    {
        public EditTPSLOpenWindow()
        {
            this.InitializeComponent();
            // DataContext is read after InitializeComponent; if it is not an
            // EditTPSLOpenViewModel, no close handler is attached.
            EditTPSLOpenViewModel editTPSLOpenViewModel = base.DataContext as EditTPSLOpenViewModel;
            bool flag = editTPSLOpenViewModel != null;
            if (flag)
            {
                editTPSLOpenViewModel.OnCloseWindows += this.Vm_OnCloseWindows;
            }
        }

        private void Vm_OnCloseWindows()
        {
            base.Dispatcher.BeginInvoke(new Action(Close), new object[0]);
        }

        private void TP_SL_Number_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string pattern = "^[0-9]";
            var reg = new System.Text.RegularExpressions.Regex(pattern);

            // Setting Handled to true drops the input, so "7" passes while "a" or "." is rejected.
            e.Handled = !reg.IsMatch(e.Text);
        }
    }
}
