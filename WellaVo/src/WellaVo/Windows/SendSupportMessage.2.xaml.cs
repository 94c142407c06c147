/*
 * Shows an error report form: it builds a SendSupportErrorMessageWindowViewModel, closes through
 * the Dispatcher when that model raises OnCloseWindows, and fills its Message with the exception's
 * full text.
 */
using WellaVo.ViewModel;
using WellaVo.ViewModel.Views;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using System;
using System.Windows;

namespace WellaVo.Windows;

/// <summary>
/// Логика взаимодействия для SendSupportMessage.xaml
/// </summary>
public partial class SendSupportMessage : MetroWindow
{
    public SendSupportMessage(Exception exception)
    {
        DataContext = new SendSupportErrorMessageWindowViewModel(DialogCoordinator.Instance);
        ViewModel.OnCloseWindows
        += () => Dispatcher.BeginInvoke(Close);

        InitializeComponent();

        // A null exception leaves Message at the view model's own value.
        if (exception is not null)
            ViewModel.Message = exception.ToString();
    }

    /// <summary>
    /// Gives null if DataContext holds another type.
    /// </summary>
    public SendSupportErrorMessageWindowViewModel ViewModel =>
        DataContext as SendSupportErrorMessageWindowViewModel;

  
}
