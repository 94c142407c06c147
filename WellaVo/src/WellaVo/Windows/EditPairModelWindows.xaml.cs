/*
 * Filters keystrokes for numeric text boxes so they only accept a number up to a fixed ceiling. It
 * also closes the window when its view model asks.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using WellaVo.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using System.Linq;

namespace WellaVo.Windows
{
    /// <summary>
    /// Logica di interazione per EditPairModelWindows.xaml
    /// </summary>
    public partial class EditPairModelWindows : MetroWindow
    {
        public EditPairModelWindows()
        {
            InitializeComponent();

            // The view model comes from whatever data context exists after InitializeComponent;
            // without one, nothing closes the window from code.
            var vm = DataContext as EditPairModelViewModel;
            if (vm != null)
                vm.OnCloseWindows += () => Dispatcher.BeginInvoke(new Action(Close));
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var isDecimalSeparator = false;

            // A "." counts as allowed only when the box has none yet, so a second decimal point is
            // rejected.
            if (e.Text == ".")
            {
                if (!((TextBox)sender).Text.Contains("."))
                    isDecimalSeparator = true;
            }

            // Only the last typed character is tested, so anything other than a digit or that
            // first "." is blocked.
            if (!char.IsDigit(e.Text, e.Text.Length - 1) && !isDecimalSeparator)
                e.Handled = true;

            double number;
            // This checks the text as it would be with the new input inserted at the caret,
            // replacing any selected text.
            var textBox = (TextBox)sender;
            var value = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            var isnumber = double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number);

            // When the combined text does not parse, the digit decision above stands unchanged.
            if (!isnumber)
                return;

            // Boxes tagged "PricePerPipCorrection" allow up to 9999; all others cap at 1000. For
            // example, "999" plus "9" gives 9999, which is kept there but blocked elsewhere.
            if ((string)((TextBox)sender).Tag == "PricePerPipCorrection")
            {
                if (number > 9999)
                    e.Handled = true;

                return;
            }

            if (number > 1000)
                e.Handled = true;
        }
    }
}
