/*
 * Builds its own view model with the MahApps dialog coordinator as the data context, then closes
 * itself when that view model raises its close event.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using WellaVo.ViewModel;

namespace WellaVo.Windows
{
    /// <summary>
    /// Logica di interazione per BrokerAliasPairWindow.xaml
    /// </summary>
    public partial class BrokerAliasPairWindow : MetroWindow, IComponentConnector
    {
        #region Constructor

        public BrokerAliasPairWindow()
        {
            InitializeComponent();
            DataContext = new BrokerAliasPairViewModel(DialogCoordinator.Instance);

            var vm = DataContext as BrokerAliasPairViewModel;
            // Close is queued on the window's dispatcher rather than called directly, so the view
            // model's event handler returns before the window shuts.
            if (vm != null)
                vm.OnCloseWindows += () => Dispatcher.BeginInvoke(new Action(Close));
        }

        #endregion Constructor
    }
}
