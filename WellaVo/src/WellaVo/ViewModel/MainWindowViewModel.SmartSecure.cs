/*
 * Moves the stop loss of each open target order (TP1, TP2, TP3) to a protective level, and checks
 * whether a ticket has been missing from the terminal long enough to count as expired. Each
 * Securise method reads its order synchronously from the terminal and picks a candidate stop.
 * MoneyManager.UniqueBreakevenAllowModification can veto that stop; otherwise it is sent through
 * SetNewStopLossPrice. When the send fails and DynamicBreakeven is on, the method calls itself
 * with a stop a growing number of pips from the open price, up to nine extra attempts. The expiry
 * check records in pendingOrders when a ticket was first seen missing, and clears that entry once
 * it reports the ticket expired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Managers;
using MetatraderApi;
using RestClientBotty;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using Result = WellaVo.Model.Result;
using Bot.Resources;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
	/// <summary>
	/// Returns success without changing anything when TP1 is absent, finished or cancelled, and
	/// also when the order comes back null or flagged with an API error. The two optional
	/// parameters are only set by the retry below, and a nonzero price replaces the computed stop.
	/// </summary>
	private Result SecuriseTP1(ForexItem forexItem, int nbTimesDynamicBEActivated = 0, decimal currentTrailingStopPrice = 0)
	{
		Result result = Result.FromSucces();
		if (forexItem.HasTP1 && !forexItem.TP1Finish && !forexItem.TP1Canceled)
		{
			//Get order from MT
			var tP1Order = GetOrderByTicketAsync(forexItem.OrderNumberTP1).Result;
			// An order whose action is still a pending-order type has no position to secure, so it
			// is refused with an error.
			if (tP1Order?.Action != null && MetatraderHelper.IsOderAction(tP1Order.Action))
			{
				return Result.FromErrorMessage(UIResources.butCantSecurisePendingOrder);
			}
			else if (tP1Order != null && !tP1Order.ErrorFromMtApi)
			{
				decimal breakeven = currentTrailingStopPrice != 0 ? currentTrailingStopPrice : MoneyManager.GetNewSlFromTP1Win(forexItem, tP1Order);
				if (MoneyManager.UniqueBreakevenAllowModification(forexItem, tP1Order.OpenPrice, (double)breakeven, tP1Order.StopLoss))
				{
					// Passing debug as the negation of UsePartialClosureSmartSecure means
					// SetNewStopLossPrice runs its partial closure only when that option is on.
					result = SetNewStopLossPrice(forexItem.OrderNumberTP1, (double)breakeven, tP1Order.CurrentPrice, tP1Order.TakeProfit, tP1Order.Expiration, forexItem, SettingsManager.Options.UsePartialClosureSmartSecure == false, false).Result;
					// The count caps the recursion: retries run with counts 1 through 9, so at
					// most nine attempts follow the first send.
					if (!result.Success && nbTimesDynamicBEActivated != 9)
					{
						if (SettingsManager.Options.DynamicBreakeven)
						{
							nbTimesDynamicBEActivated = nbTimesDynamicBEActivated + 1;
							int pipsIncrementation;
							if (forexItem.Symbol == "XAUUSD")
							{
								pipsIncrementation = 38;
							}
							else if (forexItem.Symbol == "BTCUSD")
							{
								pipsIncrementation = 39;
							}
							else
							{
								pipsIncrementation = 23;
							}
							// The distance grows linearly with the attempt count. For XAUUSD the
							// third retry puts the stop 38 × 3 = 114 pips from the open price, and
							// for any symbol other than the two named ones it is 23 × 3 = 69.
							pipsIncrementation = pipsIncrementation * nbTimesDynamicBEActivated;
							int findLastActivatedProfitObjectifAdjustment = pipsIncrementation;
							currentTrailingStopPrice = MoneyManager.GetNewSlWithPipsUnder(new decimal(tP1Order.OpenPrice), forexItem.Symbol, findLastActivatedProfitObjectifAdjustment,forexItem.ActionType);
							// The recursive call reads the order again and rechecks
							// UniqueBreakevenAllowModification, so a later attempt can still end
							// with the "already applied" error.
							result = SecuriseTP1(forexItem, nbTimesDynamicBEActivated, currentTrailingStopPrice);
							// Only the caller of the attempt that succeeded finds the message
							// empty, so the text names that attempt's pips. Outer callers leave it
							// unchanged.
							if (result.Success && string.IsNullOrEmpty(result.ErrorMessage))
							{
								result.ErrorMessage = "Reset stoploss to profit goal " + findLastActivatedProfitObjectifAdjustment.ToString() + " pips after tp1 win";
							}
						}
					}
					// This is set after any retries, so it reflects the final outcome. A veto
					// returns before this line and leaves the flag untouched.
					forexItem.SmartBreakevenHit = result.Success;
				}
				else
				{
					return Result.FromErrorMessage("No breakeven applied, trailing stoploss was already applied");
				}
			}
		}
		return result;
	}

	private Result SecuriseTP2(ForexItem forexItem, int nbTimesDynamicBEActivated = 0, decimal currentTrailingStopPrice = 0)
	{
		Result result = Result.FromSucces();
		if (forexItem.HasTP2 && !forexItem.TP2Finish && !forexItem.TP2Canceled && !forexItem.IsPendingTP2)
		{
			//Get order from MT
			var TP2Order = GetOrderByTicketAsync(forexItem.OrderNumberTP2).Result;
			if (TP2Order?.Action != null && MetatraderHelper.IsOderAction(TP2Order.Action))
			{
				return Result.FromErrorMessage(UIResources.butCantSecurisePendingOrder);
			}
			else if (TP2Order != null && !TP2Order.ErrorFromMtApi)
			{
				decimal price = new decimal(TP2Order.CurrentPrice);
				// For TP2, the stop depends on UniqueTp1WasBE. If it is not set, the TP1-win stop
				// is used. If it is set, the stop goes 40 or 38 pips behind the current price, the
				// larger for symbols that ShouldAjustPips flags.
				decimal breakeven = !forexItem.UniqueTp1WasBE ? MoneyManager.GetNewSlFromTP1Win(forexItem, TP2Order) : MoneyManager.GetNewSlWithPipsUnder(price, forexItem.Symbol, MoneyManager.ShouldAjustPips(forexItem.Symbol) ? 40 : 38, forexItem.ActionType);
				//Get pips
				if (MoneyManager.GetPips(forexItem.Symbol, breakeven, forexItem.SymbolValue, forexItem.ActionType) < 0)
				{
					breakeven = MoneyManager.GetNewSlFromTP1Win(forexItem, TP2Order);
				}
				// A retry price overrides both choices above, so those choices only matter on the
				// first attempt, including the fallback when GetPips against SymbolValue is
				// negative.
				if (currentTrailingStopPrice != 0)
				{
					breakeven = currentTrailingStopPrice;
				}
				if (MoneyManager.UniqueBreakevenAllowModification(forexItem, TP2Order.OpenPrice, (double)breakeven, TP2Order.StopLoss))
				{
					result = SetNewStopLossPrice(forexItem.OrderNumberTP2, (double)breakeven, TP2Order.CurrentPrice, TP2Order.TakeProfit, TP2Order.Expiration, forexItem, SettingsManager.Options.UsePartialClosureSmartSecure == false, false).Result;
					if (!result.Success && nbTimesDynamicBEActivated != 9)
					{
						if (SettingsManager.Options.DynamicBreakeven)
						{
							nbTimesDynamicBEActivated = nbTimesDynamicBEActivated + 1;
							int pipsIncrementation;
							if (forexItem.Symbol == "XAUUSD")
							{
								pipsIncrementation = 38;
							}
							else if (forexItem.Symbol == "BTCUSD")
							{
								pipsIncrementation = 39;
							}
							else
							{
								pipsIncrementation = 23;
							}
							pipsIncrementation = pipsIncrementation * nbTimesDynamicBEActivated;
							int findLastActivatedProfitObjectifAdjustment = pipsIncrementation;
							currentTrailingStopPrice = MoneyManager.GetNewSlWithPipsUnder(new decimal(TP2Order.OpenPrice), forexItem.Symbol, findLastActivatedProfitObjectifAdjustment,forexItem.ActionType);
							result = SecuriseTP2(forexItem, nbTimesDynamicBEActivated, currentTrailingStopPrice);
							if (result.Success && string.IsNullOrEmpty(result.ErrorMessage))
							{
								result.ErrorMessage = "Reset stoploss to profit goal " + findLastActivatedProfitObjectifAdjustment.ToString() + " pips after tp1 win";
							}
						}
					}
					forexItem.SmartBreakevenHit = result.Success;
				}
				else
				{
					return Result.FromErrorMessage("No breakeven applied, trailing stoploss was already applied");
				}
			}
		}
		return result;
	}

	private Result SecuriseTP3(ForexItem forexItem, int nbTimesDynamicBEActivated = 0, decimal currentTrailingStopPrice = 0)
	{
		Result result = Result.FromSucces();
		if (forexItem.HasTP3 && !forexItem.TP3Finish && !forexItem.TP3Canceled && !forexItem.IsPendingTP3)
		{
			//Get order from MT
			var TP3Order = GetOrderByTicketAsync(forexItem.OrderNumberTP3).Result;
			if (TP3Order?.Action != null && MetatraderHelper.IsOderAction(TP3Order.Action))
			{
				return Result.FromErrorMessage(UIResources.butCantSecurisePendingOrder);
			}
			else if (TP3Order != null && !TP3Order.ErrorFromMtApi)
			{
				decimal price = new decimal(TP3Order.CurrentPrice);
				// Either UniqueTp1WasBE or UniqueTp1WasBETP3 selects the price-based stop here;
				// with neither flag set, TP3 uses the TP1-win stop.
				decimal breakeven = (forexItem.UniqueTp1WasBE || forexItem.UniqueTp1WasBETP3) ? MoneyManager.GetNewSlWithPipsUnder(price, forexItem.Symbol, MoneyManager.ShouldAjustPips(forexItem.Symbol) ? 40 : 38, forexItem.ActionType) : MoneyManager.GetNewSlFromTP1Win(forexItem, TP3Order);
				//Get pips
				if (MoneyManager.GetPips(forexItem.Symbol, breakeven, forexItem.SymbolValue, forexItem.ActionType) < 0)
				{
					breakeven = MoneyManager.GetNewSlFromTP1Win(forexItem, TP3Order);
				}
				if (currentTrailingStopPrice != 0)
				{
					breakeven = currentTrailingStopPrice;
				}
				if (MoneyManager.UniqueBreakevenAllowModification(forexItem, TP3Order.OpenPrice, (double)breakeven, TP3Order.StopLoss))
				{
					result = SetNewStopLossPrice(forexItem.OrderNumberTP3, (double)breakeven, TP3Order.CurrentPrice, TP3Order.TakeProfit, TP3Order.Expiration, forexItem, SettingsManager.Options.UsePartialClosureSmartSecure == false, false).Result;
					// Unlike TP1 and TP2, no dynamic retry is made when either unique-breakeven
					// flag is set, so a failed price-based stop is returned as is.
					if (!forexItem.UniqueTp1WasBE && !forexItem.UniqueTp1WasBETP3 && !result.Success && nbTimesDynamicBEActivated != 9)
					{
						if (SettingsManager.Options.DynamicBreakeven)
						{
							nbTimesDynamicBEActivated = nbTimesDynamicBEActivated + 1;
							int pipsIncrementation;
							if (forexItem.Symbol == "XAUUSD")
							{
								pipsIncrementation = 38;
							}
							else if (forexItem.Symbol == "BTCUSD")
							{
								pipsIncrementation = 39;
							}
							else
							{
								pipsIncrementation = 23;
							}
							pipsIncrementation = pipsIncrementation * nbTimesDynamicBEActivated;
							int findLastActivatedProfitObjectifAdjustment = pipsIncrementation;
							currentTrailingStopPrice = MoneyManager.GetNewSlWithPipsUnder(new decimal(TP3Order.OpenPrice), forexItem.Symbol, findLastActivatedProfitObjectifAdjustment,forexItem.ActionType);
							result = SecuriseTP3(forexItem, nbTimesDynamicBEActivated, currentTrailingStopPrice);
							if (result.Success && string.IsNullOrEmpty(result.ErrorMessage))
							{
								result.ErrorMessage = "Reset stoploss to profit goal " + findLastActivatedProfitObjectifAdjustment.ToString() + " pips after tp1 win";
							}
						}
					}
					forexItem.SmartBreakevenHit = result.Success;
				}
				else
				{
					return Result.FromErrorMessage("No breakeven applied, trailing stoploss was already applied");
				}
			}
		}
		return result;
	}

	/// <summary>
	/// How long a ticket may stay missing from the terminal before its trade counts as expired.
	/// </summary>
	private static readonly TimeSpan UntransferableTradeExpiry = TimeSpan.FromMinutes(1);

	/// <summary>
	/// Returns false whenever the answer is uncertain: the terminal is disconnected, the order list
	/// failed or is null, or the ticket is still open.
	/// </summary>
	private bool HasUntransferableTradeExpired(long ticket)
	{
		if (!MetaTraderManager.IsConnected)
		{
			return false;
		}

		TResult<IMetatraderOrder[]> openedOrders = Managers.MetaTraderManager.Execute<IMetatraderOrder[]>(MetaTraderManager.GetAllOpenedOrders, false).Result;
		if (!openedOrders.Success || openedOrders.Result == null || openedOrders.Result.Any(order => order.Ticket == ticket))
		{
			return false;
		}

		// GetOrAdd keeps the first recorded time, so repeated calls measure from the first time
		// the ticket was missed. For example, if it was first missing at 10:00:00, a check at
		// 10:00:40 gives false and one at 10:01:05 gives true.
		DateTime firstMissing = pendingOrders.GetOrAdd(ticket, DateTime.UtcNow);
		if (DateTime.UtcNow - firstMissing < UntransferableTradeExpiry)
		{
			return false;
		}

		// Removing the entry means a later call for the same ticket starts a fresh one-minute
		// window.
		pendingOrders.TryRemove(ticket, out _);
		return true;
	}
}
