/*
 * Code-behind for a wizard control whose text input handler lets through only digits and periods
 * as the user types.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace WellaVo.Views.Tutorial
{
    public partial class MetatraderLegacyWizardView : UserControl
    {
        public MetatraderLegacyWizardView()
        {
            InitializeComponent();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^\.0-9]+");
            // Setting Handled to true drops the typed text; for example "a" matches the pattern
            // and is rejected, while "3" or "." is accepted.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
