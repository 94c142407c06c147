/*
 * Code-behind for a settings window that gives its SettingsViewModel the dialog coordinator on
 * construction and disposes that view model on close. Text-input handlers filter typed characters
 * for numeric boxes, and two of them delegate to DecimalHelper. Help buttons carry a Tag of the
 * form "titleKey|descriptionKey", which is resolved through UIResources and shown in a help panel
 * that a tab change hides again. The _isloading flag, set on close, makes the date and tab
 * handlers return early.
 */
using Bot.Resources;
using WellaVo.Helper;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;

namespace WellaVo.Windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : MetroWindow
    {
        /// <summary>
        /// Only OnClosed sets this flag and nothing resets it, so date and tab changes stay ignored
        /// once closing has begun.
        /// </summary>
        private bool _isloading = false;
        public SettingsWindow()
        {
            InitializeComponent();
            ((SettingsViewModel)DataContext).SetDialogCoordinator(DialogCoordinator.Instance);
        }

        protected override void OnClosed(EventArgs e)
        {
            // This is set before the view model is disposed and detached, so handlers fired during
            // teardown return instead of reaching it.
            _isloading = true;
            DialogParticipation.SetRegister(this, null);
            ((SettingsViewModel)DataContext).Dispose();
            DataContext = null;
            base.OnClosed(e);
        }

        private void NumericOnly(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9]+");
            // Any non-digit character blocks the input, for example "5" passes but "-" or "." is
            // rejected.
            e.Handled = regex.IsMatch(e.Text);
        }
        private void AllowOneDecimal(object sender, TextCompositionEventArgs e)
        {
            // A "." passes unless the box already holds one. Other text must match this pattern,
            // so "7" passes, while "," or "a" is rejected because the comma group needs digits
            // after it.
            var regex = new Regex("^[0-9]*(?:\\.[0-9]+)?(?:\\,[0-9]+)?$");
            if (e.Text == ".")
            {
                var result = ((TextBox)sender).Text.Contains(".");
                if (result == true)
                {
                    e.Handled = true;
                    return;
                }
            }
            e.Handled = e.Text != "." && !regex.IsMatch(e.Text);
        }
        private void DecimalInt(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 1);
        }
        private void Decimal(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e);
        }
        private void OnOpenEconomicCalendar(object sender, RequestNavigateEventArgs e)
        {
            // With UseShellExecute the link opens in its default handler instead of being started
            // as an executable.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
        private void Button_Click2(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            if (_isloading)
                return;

            var viewModel = DataContext as SettingsViewModel;
            if (viewModel == null)
                return;

            viewModel.OnDateChanged();
        }

        #region Help Tab Handlers
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button btn) return;
            if (btn.Tag is not string tag) return;

            // The split yields at most two parts, so "Risk|Risk_Desc" gives title key Risk and
            // description key Risk_Desc. A Tag without '|' does nothing.
            var parts = tag.Split(new[] { '|' }, 2);
            if (parts.Length < 2) return;

            string key = parts[0];
            string descriptionKey = parts[1];

            var rm = UIResources.ResourceManager;

            // A missing resource falls back to showing the raw key.
            string title = rm.GetString(key) ?? key;
            string description = rm.GetString(descriptionKey) ?? descriptionKey;

            HelpTitle.Text = title;
            // FormatHelpDescription only appends, so earlier text must be cleared first.
            HelpDescription.Inlines.Clear();
            FormatHelpDescription(description);
            HelpTitleContainer.Visibility = Visibility.Visible;
            HelpDescription.Visibility = Visibility.Visible;
            EmptyState.Visibility = Visibility.Collapsed;

            HelpScrollViewer?.ScrollToTop();
        }

        private void FormatHelpDescription(string html)
        {
            // "a **b** c" splits into "a ", "b", " c", which makes "b" bold. Empty segments are
            // skipped, but they still count toward the alternation, and an unmatched "**" bolds
            // the rest.
            string[] parts = html.Split(new[] { "**" }, StringSplitOptions.None);

            for (int i = 0; i < parts.Length; i++)
            {
                bool isBold = (i % 2) != 0; // index 0,2 = Inline.Run | 1,3 = Bold.Run

                if (string.IsNullOrEmpty(parts[i]))
                    continue;

                if (isBold)
                {
                    var run = new Run(parts[i]);
                    var formattedRun = new Bold(run);
                    HelpDescription.Inlines.Add(formattedRun);
                }
                else
                {
                    HelpDescription.Inlines.Add(new Run(parts[i]));
                }
            }
        }

        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check covers calls made before the named elements exist.
            if (_isloading || HelpTitleContainer == null) return;

            HelpTitleContainer.Visibility = Visibility.Collapsed;
            HelpDescription.Visibility = Visibility.Collapsed;
            EmptyState.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
