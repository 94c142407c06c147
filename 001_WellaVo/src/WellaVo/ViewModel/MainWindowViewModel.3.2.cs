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
    /// <summary>
    /// Maps the global risk mode, and for EachChannel the chat's own setting, to the sizing unit a
    /// trade uses. Any mode not listed falls back to Percentage.
    /// </summary>
    private RiskType GetRiskType(TelegramChat chat) {
      switch (SettingsManager.Options.TradeRisk) {
        case MainTradeRisk.EachChannel:
          switch (chat.RiskChannel) {
            case ChannelTradeRisk.Percentage:
              return RiskType.Percentage;
            case ChannelTradeRisk.Lots:
              return RiskType.Lots;
            case ChannelTradeRisk.EachTP:
              // EachTP sizing yields Lots only when the chat's TP risk type is Lots. Every other
              // value counts as Percentage.
              return chat.TpRisk.TradeRiskType == RiskType.Lots ? RiskType.Lots : RiskType.Percentage;
            default:
              return RiskType.Percentage;
          }
        case MainTradeRisk.Percentage:
          return RiskType.Percentage;
        case MainTradeRisk.Lots:
          return RiskType.Lots;
        case MainTradeRisk.EachTP:
          return SettingsManager.Options.TradeRiskTP == RiskType.Lots ? RiskType.Lots : RiskType.Percentage;
        case MainTradeRisk.EachPair:
          // Per-pair risk is always sized in lots.
          return RiskType.Lots;
        default:
          return RiskType.Percentage;
      }
    }

    private void LoadManualTradeSettings() {
      UseTP2 = SettingsManager.Options.ManualTradeModel.UseTP2;
      UseTP3 = SettingsManager.Options.ManualTradeModel.UseTP3;
      SendToMyMetatrader = SettingsManager.Options.ManualTradeModel.SendToMetatrader;
    }

    #region "MetatraderConnection"

    private void OnConnectionStateChanged(MetatraderConnectionState a) {
      switch (a) {
        case MetatraderConnectionState.Connected:
          ConnectionStatus = UIResources.lblConnected;
          pc();
          // Clears the user-disconnect flag only after a successful connection, so a later drop is
          // not treated as user-initiated.
          MetaTraderManager.DisconnectedbyUser = false;
          ma?.Set();
          break;
        case MetatraderConnectionState.Disconnected or MetatraderConnectionState.None:
          ConnectionStatus = UIResources.lblDisconnected;
          Title = Text.Title;
          break;
      }
    }

    #endregion

    private void SendSmartNotification(string symbol, ActionType actionType, string value1, string value2, string value3) {
      if (!SettingsManager.Options.UseSmartNotification) {
        return;
      }
      string message = ny(symbol, actionType, value1, value2, value3);
      // Blocks the calling thread until the send finishes, so a slow send stalls the caller.
      of(message, qb, 0).Wait();
    }
  }
}
