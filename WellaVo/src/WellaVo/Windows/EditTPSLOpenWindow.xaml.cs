/*
 * Hooks the XAML-created EditTPSLOpenViewModel's close request to the window and filters typed
 * input in number fields.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    public partial class EditTPSLOpenWindow : MetroWindow
    {
        public EditTPSLOpenWindow()
        {
            InitializeComponent();

            // Close is only hooked when the XAML supplies this view model type.
            if(this.DataContext is EditTPSLOpenViewModel vm)
            {
                vm.OnCloseWindows += () =>
                {
                    Dispatcher.BeginInvoke(new Action(this.Close));
                };
            }
        }

        private void NumberPreviewHandler(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text containing characters other than digits and '-', so "7" passes
            // and "." is rejected.
            var regex = new Regex("[^0-9-]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
