using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaVo.Helper
{
    public static class DecimalHelper
    {
        private static readonly Regex _number = new Regex(@"-?\d+(?:[.,]\d+)?", RegexOptions.Compiled);

        /// <summary>
        /// The first number in the text, with "." or "," as decimal mark ("SL: 1,2345" gives
        /// 1.2345); 0 when there is none.
        /// </summary>
        public static decimal ExtractDecimalFromString(string text)
        {
            var match = _number.Match(text ?? string.Empty);
            return match.Success ? decimal.Parse(match.Value.Replace(',', '.'), CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// Input filter of a TextBox: the typed text is refused unless the box's text with it is a
        /// positive decimal number with at most the given decimal places (any number when none is
        /// given).
        /// </summary>
        public static void DecimalValidationTextBoxCommon(object sender, TextCompositionEventArgs e, int decimals = -1)
        {
            if (sender is not TextBox textBox) return;
            var text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            e.Handled = !Regex.IsMatch(text, @"^\d*(?:[.,]\d" + (decimals < 0 ? "*" : "{0," + decimals + "}") + ")?$");
        }
    }
}
