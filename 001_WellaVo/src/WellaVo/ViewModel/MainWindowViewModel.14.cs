using Bot.Resources;
using WellaVo.Helpers;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Json;
using WellaVo.Settings;
using WellaVo.View.Base;
using MetatraderApi;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Enums

        #endregion

        #region Methods

        /// <summary>
        /// Move the stop loss
        /// </summary>
        /// <param name="orderId">Order id</param>
        /// <param name="entry">The entry price</param>
        /// <param name="stopLoss">The new stop loss</param>
        /// <param name="takeProfit">The new take profit</param>
        /// <param name="date">The date of the movement</param>
        /// <param name="forexItem">The forex item</param>
        /// <param name="forceOperation">True to force the operation</param>
        /// <param name="ignorePartialClosure">True to skip the partial closure</param>
        /// <returns>The result</returns>
        private async Task<Result> JobStopLoss(long orderId, double entry, double stopLoss, double takeProfit, DateTime date, ForexItem forexItem, bool forceOperation, bool ignorePartialClosure)
        {
            var goToReturn = true;
            var messageToShow = string.Empty;

            // A missing or closed order skips the move without counting as an error.
            var resultOrder = await MetaTraderManager.Execute(() => MetaTraderManager.GetOrderSync((int)orderId), true);

            if (resultOrder.Result != null)
            {
                if (!resultOrder.Result.IsClosed)
                {
                    var tmpStopLossPips = (int)MoneyManager.GetPips(forexItem.Symbol, (decimal)stopLoss, (decimal)resultOrder.Result.StopLoss, forexItem.ActionType);
                    var tmpTakeProfitPips = (int)MoneyManager.GetPips(forexItem.Symbol, (decimal)takeProfit, (decimal)resultOrder.Result.TakeProfit, forexItem.ActionType);

                    // The int cast drops fractions, so if both levels are less than one whole pip
                    // from the order's current ones, the move is skipped and the method still
                    // reports success.
                    if (tmpStopLossPips == 0 && tmpTakeProfitPips == 0)
                    {
                        goToReturn = false;
                    }
                }
                else
                {
                    goToReturn = false;
                }
            }
            else
            {
                goToReturn = false;
            }

            var succes = true;

            if (goToReturn)
            {
                var resultForceOperation = await MetaTraderManager.Execute(() =>
                {
                    var tmpResultForceOperation = MetaTraderManager.MoveStopLoss(orderId, entry, stopLoss, takeProfit);
                    // Overwrites the requested stop loss, take profit and date with the values
                    // returned by the move, so the log message and forexItem below use those.
                    stopLoss = tmpResultForceOperation.StopLoss;
                    takeProfit = tmpResultForceOperation.TakeProfit;
                    date = tmpResultForceOperation.Date;
                    return tmpResultForceOperation.Result;
                }, forceOperation);

                if (!resultForceOperation.Result)
                {
                    messageToShow = string.Format(UIResources.lblImpossibleToMoveTheStopLoss, resultForceOperation.ErrorMessage, forexItem.ActionType.ToString(), resultOrder.Result?.OpenPrice, entry, resultOrder.Result?.StopLoss, stopLoss, takeProfit);
                    Logger.Log(messageToShow);
                }

                succes = resultForceOperation.Result;
            }

            // Runs whether the move was skipped, failed or succeeded.
            if (WellaVo.Settings.SettingsManager.Options.UsePartialClosure && !ignorePartialClosure)
            {
                await JobPartialClosure(orderId, forexItem, false, null, true);
            }

            if (succes)
            {
                // Only after a successful or skipped move; if skipped, stopLoss is still the
                // requested level.
                if ((double)forexItem.StopLoss != stopLoss)
                {
                    forexItem.StopLoss = (decimal)stopLoss;
                }
            }

            // On success messageToShow stays empty and is not used.
            return succes ? Result.FromSucces() : Result.FromErrorMessage(messageToShow);
        }

        /// <summary>
        /// Close a part of an order
        /// </summary>
        /// <param name="orderId">Order id</param>
        /// <param name="volume">The volume to close</param>
        /// <returns>The id of the resulting order, 0 if nothing was closed</returns>
        private async Task<long> ClosePartialOrder(long orderId, double volume)
        {
            // Only a zero volume returns 0 here without calling the terminal; negative volumes are
            // passed on.
            if (Math.Abs(volume) <= 0)
            {
                return 0;
            }

            var resultClosePartial = await MetaTraderManager.Execute(() => MetaTraderManager.ClosePartialSync((int)orderId, volume), true);

            return resultClosePartial.Result;
        }

        #endregion
    }
}
