/*
 * Moves a running order's stop loss and take profit through the MetaTrader wrapper, and skips the
 * broker call when the order is missing or closed or when the new levels match the current ones to
 * the pip. After that it may run partial closure, then copies an accepted stop loss onto the
 * ForexItem. A static helper asks for a partial close of a lot size and returns the broker's long
 * result.
 */
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using MetatraderApi;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using MetaTraderManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        public async Task<Result> SetNewStopLossPrice(long ticket, double stopLoss, double price, double takeProfit, DateTime expiration, ForexItem forexItem, bool debug, bool retry)
        {
            var result = await WellaVo.Managers.MetaTraderManager.Execute(() =>
                MetaTraderManager.GetRunningOrder(ticket), true);
            var order = result.Result;

            #region  Verificar que sea un precio aceptable
            // A null or closed order also counts as unchanged, so no modify request is sent for
            // it.
            bool isSameValues = false;
            if (order != null && !order.IsClosed)
            {
                var stopLossPips = (int)MoneyManager.GetPips(forexItem.Symbol, (decimal)stopLoss, (decimal)order.StopLoss, forexItem.ActionType);
                var takeProfitPips = (int)MoneyManager.GetPips(forexItem.Symbol, (decimal)takeProfit, (decimal)order.TakeProfit, forexItem.ActionType);
                // The int casts cut off fractions, so a change of less than one pip, such as 0.7
                // pips, becomes 0 and counts as no change.
                if (stopLossPips == 0 && takeProfitPips == 0)
                {
                    isSameValues = true;
                }
            }
            else
            {
                isSameValues = true;
            }
            #endregion

            // Starts true so that a skipped modify is reported as success.
            var changeStopLossResult = true;
            string error = string.Empty;
            if (!isSameValues)
            {
                var modifyResult = await WellaVo.Managers.MetaTraderManager.Execute(() =>
                    MetaTraderManager.OrderModify(ticket, price, stopLoss, takeProfit, expiration), retry);

                if (!modifyResult.Result)
                {
                    error = string.Format(Bot.Resources.UIResources.lblImpossibleToMoveTheStopLoss, modifyResult.ErrorMessage, forexItem.ActionType.ToString(),
                        order.OpenPrice, price, order.StopLoss, stopLoss, takeProfit);
                    Logger.Log(error);
                }

                changeStopLossResult = modifyResult.Result;
            }

            // Runs whether the modify succeeded or not, unless in debug mode.
            if (SettingsManager.Options.UsePartialClosure && !debug)
            {
                await JobPartialClosure(ticket, forexItem, false, null, true);
            }

            // The local stop loss is only updated when the broker accepted the change.
            if (changeStopLossResult && (double)forexItem.StopLoss != stopLoss)
            {
                forexItem.StopLoss = (decimal)stopLoss;
            }

            return changeStopLossResult ? Result.FromSucces() : Result.FromErrorMessage(error);
        }

        public static async Task<long> SetPartialClosureTP(long ticket, double lots)
        {
            // A lot size of zero returns 0 without calling the broker.
            if (Math.Abs(lots) <= double.Epsilon)
                return 0;

            var result = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OrderClosePartial(ticket, lots), true);
            return result.Result;
        }

    }
}
