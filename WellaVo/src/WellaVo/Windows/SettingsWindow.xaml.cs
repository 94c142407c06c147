/*
 * Code-behind for a settings window. The constructor loads the window icon from an embedded
 * resource and hands the MahApps dialog coordinator to the SettingsViewModel in DataContext.
 * Handlers filter typed text per box, open hyperlinks in the shell and forward date changes to the
 * view model. Closing disposes the view model, clears DataContext and unregisters dialog
 * participation.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Navigation;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using WellaVo.Command;
using WellaVo.Helper;
using WellaVo.Interfaces;
using WellaVo.ViewModel;

namespace WellaVo.Windows;

/// <summary>
/// Lógica de interacción para SettingsWindow.xaml
/// </summary>
public partial class SettingsWindow : MetroWindow
{
    /// <summary>
    /// Set first in OnClosed, so date events raised during or after teardown are ignored.
    /// </summary>
    private bool _isClosed = false;

    public SettingsWindow()
    {
        InitializeComponent();

        var sourcePath = "pack://application:,,,/Resources/botty.ico";

        icon.Source = new ImageSourceConverter().ConvertFromString(sourcePath) as ImageSource;

        ((SettingsViewModel)DataContext).SetDialogCoordinator(DialogCoordinator.Instance);
    }

    protected override void OnClosed(EventArgs e)
    {
        _isClosed = true;

        base.OnClosed(e);

        ((SettingsViewModel)this.DataContext).Dispose();

        DataContext = null;

        DialogParticipation.SetRegister(this, null);
    }

    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        var regex = new Regex("[^0-9]+");

        e.Handled = regex.IsMatch(e.Text);
    }

    private void AbbreviationValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        Regex regex = new Regex(@"[^A-Za-z-;+=0-9]+");

        // Only a ';' typed into a box that has no ';' yet skips the regex and is accepted. For
        // example, typing ';' into "ab" passes directly, while a second ';' in "ab;c" is checked
        // by the regex like any other text.
        var replacement = (e.Text == ";") ? false : true;

        var semicolonPresent = ((TextBox)sender).Text.Contains(";");

        if (replacement ? false : (semicolonPresent ? false : true))
        {
            e.Handled = false;
        }
        else
        {
            e.Handled = regex.IsMatch(e.Text);
        }
    }

    private void StrictValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // Allows digits and dots, but several dots such as "1..2" still pass.
        var regex = new Regex(@"[^0-9.]+");

        e.Handled = regex.IsMatch(e.Text);
    }

    private void MaximumValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // Same helper as StrictValidationTextBoxAtrActive, differing only in the number passed (9
        // here, 2 there).
        WellaVo.Helper.DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 9);
    }

    private void StrictValidationTextBoxAtrActive(object sender, TextCompositionEventArgs e)
    {
        WellaVo.Helper.DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 2);
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // UseShellExecute must be true for a URL to open in the default handler on .NET Core.
        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
        e.Handled = true;
    }

    private void HandleDateChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
    {
        if (_isClosed)
        {
            return;
        }

        // Covers the null DataContext left by OnClosed.
        if (DataContext is not SettingsViewModel vm)
        {
            return;
        }

        vm.OnDateChanged();
    }
}
