/*
 * Tutorial-step code-behind: text pasted into the license box is stripped of whitespace before
 * insertion, and the register button opens a web page via the shell.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WellaVo.Views.Tutorial
{
    public partial class RegistrationView : UserControl
    {
        public RegistrationView()
        {
            InitializeComponent();
            DataObject.AddPastingHandler(LicenseTextBox, OnPaste);
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string pastedText = (string)e.DataObject.GetData(typeof(string));

                string filtered = new string(pastedText.Where(c => !char.IsWhiteSpace(c)).ToArray());

                // Cancelling the default paste keeps the raw text from also being inserted;
                // pasting "AB CD" yields "ABCD".
                e.CancelCommand();

                TextBox textBox = (TextBox)sender;
                int caretIndex = textBox.SelectionStart;
                // The filtered text replaces any selection at the caret, and the caret then moves
                // past it.
                textBox.Text = textBox.Text.Remove(caretIndex, textBox.SelectionLength).Insert(caretIndex, filtered);
                textBox.CaretIndex = caretIndex + filtered.Length;
            }
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://registration.example/") { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
