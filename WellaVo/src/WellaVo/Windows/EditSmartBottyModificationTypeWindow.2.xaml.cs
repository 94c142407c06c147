/*
 * Opens an editor for one SmartBottyModificationType, handing the value to a new view model as its
 * data context. The window closes when the view model raises its close event.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using WellaVo.Model.Enums;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;

namespace WellaVo.Windows
{
    /// <summary>
    ///     Interaction logic for EditSmartBottyModificationTypeWindow.xaml
    /// </summary>
    public partial class EditSmartBottyModificationTypeWindow : MetroWindow, IComponentConnector
    {
        public EditSmartBottyModificationTypeWindow(SmartBottyModificationType type)
        {
            InitializeComponent();
            DataContext = new EditSmartBottyModificationTypeViewModel(type);

            // A direct cast cannot fail here because the data context was set on the line above.
            var dc = (EditSmartBottyModificationTypeViewModel) DataContext;
            // The close is posted to the dispatcher instead of running inside the view model's
            // event call.
            dc.OnCloseWindows += () => Dispatcher.BeginInvoke(new Action(Close));
        }
    }
}
