using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using MetatraderApi;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using TelegramWrapper.Model;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using WellaVo.Utils;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Enums

        #endregion

        #region Methods

        /// <summary>
        /// Close a part of an order
        /// </summary>
        /// <param name="orderId">Order id</param>
        /// <param name="volume">The volume to close</param>
        /// <returns>The id of the resulting order, 0 if nothing was closed</returns>
        /// <summary>
        /// True once the ticket is found among the terminal's closed orders.
        /// </summary>
        private static bool IsOrderInHistory(long ticket)
        {
            return MetaTraderManager.GetHistoricOrder(ticket) != null;
        }

        /// <summary>
        /// The minimum breakeven separation for the symbol, as " (N pips)"; BTCUSD and XAUUSD
        /// have their own values, every other symbol the forex one.
        /// </summary>
        private static string FmtBreakevenMinPips(string symbol)
        {
            var pips = symbol == "BTCUSD" ? Const.DynamicBreakevenSeparationInPipsBTCUSD : symbol == "XAUUSD" ? Const.DynamicBreakevenSeparationInPipsXAUUSD : Const.DynamicBreakevenSeparationInPipsForex;
            return $" ({pips} {Bot.Resources.UIResources.lblpips})";
        }

        /// <summary>
        /// Closes the order (or deletes the pending order) with this ticket.
        /// </summary>
        private async Task<bool> CloseTradeAsync(long ticket)
        {
            var result = await WellaVo.Managers.MetaTraderManager.Execute(() => MetatraderApi.MetaTraderManager.OrderClose(ticket), true);
            return result.Result;
        }

        private async Task<long> ClosePartialOrder(long orderId, double volume)
        {
            // Only a zero volume returns 0 here without calling the terminal; negative volumes are
            // passed on.
            if (Math.Abs(volume) <= 0)
            {
                return 0;
            }

            var resultClosePartial = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OrderClosePartial(orderId, volume), true);

            return resultClosePartial.Result;
        }

        #endregion
    }
}
