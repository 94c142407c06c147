/*
 * Copies the manual-trade switches for TP2, TP3 and sending to MetaTrader from the saved options
 * into the view model's properties. It only reads the settings and never writes them back.
 */
using System.ComponentModel;
using MetatraderApi;
using Bot.Resources;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using RestClientBotty;
using RestClientBotty.Enums;

namespace WellaVo.ViewModel {
  public partial class MainWindowViewModel : INotifyPropertyChanged {

    private void LoadManualTradeSettings() {
      UseTP2 = SettingsManager.Options.ManualTradeModel.UseTP2;
      UseTP3 = SettingsManager.Options.ManualTradeModel.UseTP3;
      SendToMyMetatrader = SettingsManager.Options.ManualTradeModel.SendToMetatrader;
    }

    #region "MetatraderConnection"

    #endregion

  }
}
