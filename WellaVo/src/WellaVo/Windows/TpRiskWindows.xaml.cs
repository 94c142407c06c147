/*
 * Dialog window for editing a ChannelsTpRiskModel. It builds its view model from an optional
 * existing model, which defaults to null. When the view model raises its close event, the window
 * sets OkPerformed to true and closes. The caller can then read the result through
 * GetChannelTpRiskModel. If the window is closed any other way, OkPerformed stays false.
 */
using WellaVo.Helper;
using WellaVo.Model;
using WellaVo.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Input;

namespace WellaVo.Windows
{
    /// <summary>
    /// Logique d'interaction pour TpRiskWindows.xaml
    /// </summary>
    public partial class TpRiskWindows : MetroWindow
    {
        /// <summary>
        /// Only OnCloseWindows sets this to true.
        /// </summary>
        public bool OkPerformed = false;

        public TpRiskWindows(ChannelsTpRiskModel tpRiskModel = null)
        {

            InitializeComponent();

            DataContext = new TpRiskWindowViewModel(DialogCoordinator.Instance, tpRiskModel);

            ((TpRiskWindowViewModel)DataContext).OnCloseWindows += this.OnCloseWindows;
        }

        private void OnCloseWindows()
        {
            OkPerformed = true;
            // The flag is set before the null check, so it stays true even if the Dispatcher is
            // null and Close is never queued.
            Dispatcher?.BeginInvoke(new Action(Close));
        }

        public ChannelsTpRiskModel GetChannelTpRiskModel()
        {
            // The call is passed on to the view model, so the result reflects the view model's
            // state at the time of the call.
            return ((TpRiskWindowViewModel)DataContext).GetChannelTpRiskModel();
        }

        private void DecimalValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 2);
        }
        private void DecimalValidationTextBox3(object sender, TextCompositionEventArgs e)
        {
            DecimalHelper.DecimalValidationTextBoxCommon(sender, e, 3);
        }
    }
}
