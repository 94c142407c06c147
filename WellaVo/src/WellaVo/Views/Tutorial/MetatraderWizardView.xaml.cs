/*
 * Code-behind for a wizard control that keeps a password box in step with its view model, filters
 * typed and pasted input, and switches a search box's background. The constructor attaches the
 * paste handler, which strips whitespace from pasted text and then inserts the text itself.
 * Password changes reach the view model only when the DataContext is a MetatraderWizardViewModel.
 */
using WellaVo.Managers;
using WellaVo.ViewModel.Views;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace WellaVo.Views.Tutorial
{
    public partial class MetatraderWizardView : UserControl
    {
        /// <summary>
        /// Called whenever a password is pasted. We don't want to paste special characters.
        /// Whitespace is removed from the pasted text.
        /// </summary>
        private void OnPasswordPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var pasteText = (string)e.DataObject.GetData(typeof(string));

                // Example: pasting " ab c" followed by a newline yields "abc".
                var filteredString = new string(pasteText.Where(c => !char.IsWhiteSpace(c)).ToArray());

                // Cancelling the paste keeps the box from also inserting the unfiltered text, so
                // only the filtered copy is added.
                e.CancelCommand();

                var passwordBox = (PasswordBox)sender;

                // PasswordBox has no public caret position, so the non-public SelectionStart
                // property is read by reflection. If that property isn't found, the text is
                // appended at the end instead.
                PropertyInfo? selectionStartProperty = passwordBox.GetType().GetProperty("SelectionStart", BindingFlags.NonPublic | BindingFlags.Instance);

                if (selectionStartProperty != null)
                {
                    int selectionStart = (int)selectionStartProperty.GetValue(passwordBox);
                    string currentPassword = passwordBox.Password;

                    passwordBox.Password = currentPassword.Insert(selectionStart, filteredString);
                }
                else
                {
                    passwordBox.Password += filteredString;
                }
            }
        }
        public MetatraderWizardView()
        {
            InitializeComponent();
            DataObject.AddPastingHandler(MetatraderPasswordBox, OnPasswordPaste);
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that holds a character other than a letter, a digit, a
            // period, an underscore, an at sign or a hyphen.
            Regex regex = new Regex(@"[^.A-Za-z0-9_@\-]+");
            e.Handled = regex.IsMatch(e.Text);

        }

        private void MetatraderPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is MetatraderWizardViewModel viewModel)
                viewModel.Password = MetatraderPasswordBox.Password;
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The search image shows only while the box is empty and is cleared as soon as text is
            // entered.
            if (String.IsNullOrEmpty(searchBox.Text))
                (searchBox).Background = ImageManager.SearchBarImage;
            else
                (searchBox).Background = null;
        }
    }
}
