/*
 * Manages the third take-profit order of a forex signal and moves its stop loss as the enabled
 * options require. ProcessTP3Order fetches the order by ticket and blocks on each async call. For
 * an open order it runs these rules in a fixed order: smart pips, smart trailing stop, smart
 * entry, the ghost smart SL with partial closure, smart TP multiple and smart TP unique. All
 * progress lives on the ForexItem: iteration counters, one-shot flags, TP3ModificationFailed and
 * SLModified. A missing or closed order marks TP3 finished instead.
 */
using Bot.Resources;
using WellaVo;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using Google.Cloud.Firestore;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using MetatraderApi;
using Newtonsoft.Json;
using OpenAPI.Net;
using OpenAPI.Net.Helpers;
using OpenAPI.Net.Auth;
using QRCoder;
using RestClientIxtario;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telegram.Bot.Args;
using Telegram.Bot.Exceptions;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;

namespace WellaVo.ViewModel
{
	public partial class MainWindowViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Returns the fetched order when it is open or closed, and null when TP3 does not apply,
		/// the tick is skipped or the order is gone. Blocking on .Result and .Wait() makes each
		/// broker call finish before the next rule reads the order's stop loss.
		/// </summary>
		private IMetatraderOrder ProcessTP3Order(ForexItem forex)
		{
			IMetatraderOrder? currentOrderTP3 = null;
			// Only a signal with a TP3 that is not yet finished is examined; otherwise the null
			// initial value is returned.
			if (forex.HasTP3 && !forex.TP3Finish)
			{
				currentOrderTP3 = GetOrderByTicketAsync(forex.OrderNumberTP3).Result;
				// && binds tighter than ||, so the skip applies when the order reports an API
				// error, or is open with exactly zero profit. In either case no rule runs and null
				// is returned; while disconnected the checks go on.
				if (MetatraderApi.MetaTraderManager.IsConnected && currentOrderTP3 != null && (currentOrderTP3.ErrorFromMtApi || currentOrderTP3.Profit == 0 && !currentOrderTP3.IsClosed))
				{
					return null;
				}

				if (currentOrderTP3 != null && !currentOrderTP3.IsClosed)
				{
					// A pending TP3 only replaces the stop loss stored on the signal with the
					// smart-launch value; the broker order is not touched here.
					if (forex.IsPendingTP3)
					{
						forex.StopLoss = forex.StopLossSmartLaunchTP3;
						forex.SLModified = true;
					}
					double currentPriceTP3 = currentOrderTP3.CurrentPrice;
					if (SettingsManager.Options.SmartPips != 0 && SettingsManager.Options.UseSmartPips)
					{
						decimal pipsGained = MoneyManager.GetPips(forex.Symbol, (decimal)currentPriceTP3, forex.SymbolValue, forex.ActionType);
						// For symbols where ShouldAjustPips holds, a non-zero pip count is divided
						// by ten, e.g. 120 becomes 12; every pip comparison below uses this
						// adjusted form.
						pipsGained = ((!MoneyManager.ShouldAjustPips(forex.Symbol) || !(pipsGained != decimal.Zero)) ? pipsGained : (pipsGained / 10));
						// The threshold grows with each step: SmartPips 10 fires at 10 pips on
						// iteration 1, then at 20, then at 30.
						if (pipsGained >= SettingsManager.Options.SmartPips * forex.SmartPipsIterationTP3)
						{
							// The first step places the SL from the TP1 win rule. Later steps
							// place it a fixed distance under the current price, 50 on adjusted
							// symbols or 5 otherwise.
							decimal slPrice = ((forex.SmartPipsIterationTP3 != 1) ? MoneyManager.GetNewSlWithPipsUnder((decimal)currentPriceTP3, forex.Symbol, MoneyManager.ShouldAjustPips(forex.Symbol) ? 50 : 5, forex.ActionType) : MoneyManager.GetNewSlFromTP1Win(forex, currentOrderTP3));
							if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)slPrice, currentOrderTP3.StopLoss))
							{
								LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblSlMovedAt + slPrice + ". " + Math.Truncate(pipsGained) + " " + UIResources.lblSmartPips + " " + UIResources.lblfor + " ", UIResources.lblSmartPips);
								// The partial-closure argument is the inverse of
								// UsePartialClosureSmartPips.
								Result finalResponse = SetNewStopLossPrice(forex.OrderNumberTP3, (double)slPrice, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, !SettingsManager.Options.UsePartialClosureSmartPips, false).Result;
								if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
								{
									TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
								}
								// The first failure only sets TP3ModificationFailed, so the same
								// threshold is retried on the next call. Once that flag is set,
								// the iteration advances even if the call fails.
								if (forex.TP3ModificationFailed || finalResponse.Success)
								{
									forex.SmartPipsIterationTP3++;
									forex.SLModified = true;
								}
								else
								{
									forex.TP3ModificationFailed = true;
								}
							}
						}
					}
					if (SettingsManager.Options.SmartTrailingStopValue != 0 && SettingsManager.Options.UseSmartTrailingStop)
					{
						decimal pipsGained = MoneyManager.GetPips(forex.Symbol, (decimal)currentPriceTP3, forex.SymbolValue, forex.ActionType);
						pipsGained = ((!MoneyManager.ShouldAjustPips(forex.Symbol) || !(pipsGained != decimal.Zero)) ? pipsGained : (pipsGained / 10));
						// Example: a value of 15 on iteration 3 needs 45 adjusted pips.
						int trailingThreshold = SettingsManager.Options.SmartTrailingStopValue * forex.SmartTrailingStopIterationTP3;
						if (pipsGained >= trailingThreshold)
						{
							// The new SL trails from the order's current stop loss, not from the
							// price, by the setting (times ten on adjusted symbols).
							decimal slPrice = MoneyManager.TrailingStopSL((decimal)currentOrderTP3.StopLoss, forex.Symbol, MoneyManager.ShouldAjustPips(forex.Symbol) ? SettingsManager.Options.SmartTrailingStopValue * 10 : SettingsManager.Options.SmartTrailingStopValue, forex.ActionType);
							if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)slPrice, currentOrderTP3.StopLoss))
							{
								LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblSlMovedAt + slPrice + ". " + Math.Truncate(pipsGained) + " " + UIResources.lblSmartPips + " " + UIResources.lblfor + " ", UIResources.lblSmartTrailingStop);
								// Unlike smart pips, this always passes true for the
								// partial-closure argument.
								Result finalResponse = SetNewStopLossPrice(forex.OrderNumberTP3, (double)slPrice, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, true, false).Result;
								if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
								{
									TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
								}
								if (forex.TP3ModificationFailed || finalResponse.Success)
								{
									forex.SmartTrailingStopIterationTP3++;
									forex.SLModified = true;
								}
								else
								{
									forex.TP3ModificationFailed = true;
								}
							}
						}
					}
					// Smart entry moves the SL to the entry price at most once per TP3 order,
					// guarded by SmartEntryTP3Moved.
					if (SettingsManager.Options.UseSmartEntry && SettingsManager.Options.SmartEntry != 0 && !forex.SmartEntryTP3Moved)
					{
						decimal pipsGained = MoneyManager.GetPips(forex.Symbol, (decimal)currentPriceTP3, forex.SymbolValue, forex.ActionType);
						pipsGained = ((!MoneyManager.ShouldAjustPips(forex.Symbol) || !(pipsGained != decimal.Zero)) ? pipsGained : (pipsGained / 10));
						bool apply = false;
						decimal entryPipsForCalc = 0m;
						// In pips mode the adjusted pips are compared directly with the setting.
						if (SettingsManager.Options.SmartEntryType == SmartEntryType.Pips)
						{
							if (pipsGained >= SettingsManager.Options.SmartEntry)
							{
								apply = true;
							}
						}
						else if (pipsGained != decimal.Zero)
						{
							// In the other mode, an earlier smart-entry move on TP1 or TP2 applies
							// it at once; the setting itself is kept only for the log line.
							if (forex.SmartEntryTP1Moved || forex.SmartEntryTP2Moved)
							{
								apply = true;
								entryPipsForCalc = SettingsManager.Options.SmartEntry;
							}
							else
							{
								decimal TP3Pips = MoneyManager.GetPips(forex.Symbol, forex.TP3, forex.SymbolValue, forex.ActionType);
								TP3Pips = ((!MoneyManager.ShouldAjustPips(forex.Symbol) || !(TP3Pips != decimal.Zero)) ? TP3Pips : (TP3Pips / 10));
								// Progress toward TP3 as a percentage: 30 pips gained with TP3 at
								// 120 pips gives 25. A TP3 at zero pips makes this decimal
								// division throw.
								entryPipsForCalc = pipsGained * 100 / TP3Pips;
								if (entryPipsForCalc >= SettingsManager.Options.SmartEntry)
								{
									apply = true;
								}
							}
						}
						if (apply)
						{
							decimal newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtEntryPrice, currentOrderTP3);
							if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)newSl, currentOrderTP3.StopLoss))
							{
								// The log shows the truncated percentage or pip count, with the
								// matching label.
								LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblSlMovedAt + newSl + ". " + Math.Truncate((SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage) ? entryPipsForCalc : pipsGained) + ((SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage) ? " " + UIResources.lblfranc2 + " " : " " + UIResources.lblSmartPips + " ") + UIResources.lblfor + " ", UIResources.lblSmartEntry);
								Result finalResponse = ModifyTradeWithDynamicBreakeven(forex.OrderNumberTP3, (double)newSl, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, !SettingsManager.Options.UsePartialClosureSmartEntry, false, 0);
								if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
								{
									TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
								}
								// The first failure sets only the failure flag, so
								// SmartEntryTP3Moved stays false and the move is retried. Success,
								// or a failure after an earlier one, marks it done.
								if (!forex.TP3ModificationFailed && !finalResponse.Success)
								{
									forex.TP3ModificationFailed = true;
								}
								else
								{
									forex.SmartEntryTP3Moved = true;
									forex.SLModified = true;
								}
							}
						}
					}
					// Smart SL works only together with partial closure. It never sends a stop
					// loss to the broker; it keeps a ghost level on forex.SmartSL.
					if (SettingsManager.Options.SmartSLValue != 0 && SettingsManager.Options.UseSmartSL)
					{
						if (SettingsManager.Options.UsePartialClosure)
						{
							decimal pips = MoneyManager.GetPips(forex.Symbol, (decimal)currentPriceTP3, forex.SymbolValue, forex.ActionType);
							pips = ((!MoneyManager.ShouldAjustPips(forex.Symbol) || !(pips != decimal.Zero)) ? pips : (pips / 10));
							// Example: SmartSLValue 20 on iteration 2 needs 40 adjusted pips
							// before the ghost level is raised again.
							if (pips >= SettingsManager.Options.SmartSLValue * forex.SmartSL.SmartSLIteration_TP3)
							{
								decimal slPrice = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPriceTP3, forex.Symbol, MoneyManager.ShouldAjustPips(forex.Symbol) ? 50 : 5, forex.ActionType);
								decimal slPricePips = MoneyManager.GetPips(forex.Symbol, slPrice, forex.SymbolValue, forex.ActionType);
								slPricePips = ((!MoneyManager.ShouldAjustPips(forex.Symbol) || !(slPricePips != decimal.Zero)) ? slPricePips : (slPricePips / 10));
								// If the level under the price would sit on the losing side of
								// entry, the TP1-win level is used instead. The int cast truncates
								// toward zero, so −0.5 pips counts as 0 and keeps the first level.
								if ((int)slPricePips < 0)
								{
									slPrice = MoneyManager.GetNewSlFromTP1Win(forex, currentOrderTP3);
								}
								LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblbGhostSlCreatedAt + slPrice + ". " + Math.Truncate(pips) + " " + UIResources.lblSmartPips + " " + UIResources.lblfor + " ", UIResources.lblSmartSL);
								forex.SmartSL.SmartPartialSL_TP3 = slPrice;
								forex.SmartSL.SmartSLIteration_TP3++;
							}
							// For a buy, a price at or below the ghost level triggers one partial
							// closure. SmartSLWasClosed_TP3 then blocks further ghost closures,
							// while the iteration restarts at 1.
							if (forex.SmartSL.SmartPartialSL_TP3 != decimal.Zero && !forex.SmartSL.SmartSLWasClosed_TP3 && SettingsManager.Options.PartialClosureTP3 != 0 && WellaVo.Managers.MetaTraderManager.IsBuyAction(forex.ActionType) && currentPriceTP3 - (double)forex.SmartSL.SmartPartialSL_TP3 <= 0)
							{
								LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblGhostSLHitPartialClotureOf + SettingsManager.Options.PartialClosureTP3 + " " + UIResources.lblfor + " ", UIResources.lblSmartSL);
								JobPartialClosure(forex.OrderNumberTP3, forex, false, null, true).Wait();
								forex.SmartSL.SmartSLWasClosed_TP3 = true;
								forex.SmartSL.SmartSLIteration_TP3 = 1;
							}
							// Mirror of the buy case: for a sell, a price at or above the ghost
							// level triggers the closure.
							if (forex.SmartSL.SmartPartialSL_TP3 != decimal.Zero && !forex.SmartSL.SmartSLWasClosed_TP3 && SettingsManager.Options.PartialClosureTP3 != 0 && !WellaVo.Managers.MetaTraderManager.IsBuyAction(forex.ActionType) && (double)forex.SmartSL.SmartPartialSL_TP3 - currentPriceTP3 <= 0)
							{
								LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblGhostSLHitPartialClotureOf + SettingsManager.Options.PartialClosureTP3 + " " + UIResources.lblfor + " ", UIResources.lblSmartSL);
								JobPartialClosure(forex.OrderNumberTP3, forex, false, null, true).Wait();
								forex.SmartSL.SmartSLWasClosed_TP3 = true;
								forex.SmartSL.SmartSLIteration_TP3 = 1;
							}
						}
					}
					// After TP1 has finished and was not canceled, TP3's SL moves to entry. This
					// runs only with the default activation and smart launch off.
					if (SettingsManager.Options.UseSmartTPMultiple && SettingsManager.Options.SmartTPMultipleActivation == default && forex.TP1Finish && !forex.SmartTP1WasSetForTP3 && !forex.TP1Canceled && !SettingsManager.Options.UseSmartLaunch)
					{
						decimal newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtEntryPrice, currentOrderTP3);
						if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)newSl, currentOrderTP3.StopLoss))
						{
							LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblBreakevenmodifiedAt + " " + UIResources.lblSlMovedAt + newSl + " " + UIResources.lblfor + " ", UIResources.lblSmartTpMultiple);
							Result finalResponse = ModifyTradeWithDynamicBreakeven(forex.OrderNumberTP3, (double)newSl, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, true, false, 0);
							if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
							{
								TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
							}
							// This flag is set whatever the result, so this move is never retried.
							// A failure only sets TP3ModificationFailed.
							forex.SmartTP1WasSetForTP3 = true;
							if (!forex.TP3ModificationFailed && !finalResponse.Success)
							{
								forex.TP3ModificationFailed = true;
							}
							else
							{
								forex.SLModified = true;
							}
						}
						else if (SettingsManager.Options.UseUniqueBreakeven && !forex.TPMultipleSkipLoggedTP3)
						{
							// When the breakeven rule refuses the move and unique breakeven is on,
							// the skip is logged only once per order.
							forex.TPMultipleSkipLoggedTP3 = true;
							LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblTPMultipleSkippedAlreadyBE + ". ", UIResources.lblSmartTpMultiple);
						}
					}
					if (SettingsManager.Options.UseSmartTPMultiple && forex.TP2Finish && !forex.SmartTP2WasSet && !forex.TP2Canceled && !SettingsManager.Options.UseSmartLaunch)
					{
						decimal newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtEntryPrice, currentOrderTP3);
						// If the SL already sits at entry, because the TP1 step ran, the target
						// becomes the TP1 level instead.
						if ((decimal)currentOrderTP3.StopLoss == newSl)
						{
							newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtProfitTarget1, currentOrderTP3);
						}
						if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)newSl, currentOrderTP3.StopLoss))
						{
							LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblBreakevenVerifiedat + " " + UIResources.lblSlMovedAt + newSl + " " + UIResources.lblfor + " ", UIResources.lblSmartTpMultiple);
							Result finalResponse = ModifyTradeWithDynamicBreakeven(forex.OrderNumberTP3, (double)newSl, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, true, false, 0);
							if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
							{
								TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
							}
							forex.SmartTP2WasSet = true;
							if (!forex.TP3ModificationFailed && !finalResponse.Success)
							{
								forex.TP3ModificationFailed = true;
							}
							else
							{
								forex.SLModified = true;
							}
						}
					}
					// These pip values are not divided by ten. All three share the same scale, so
					// the comparisons stay consistent.
					decimal tp1Pips = MoneyManager.GetPips(forex.Symbol, forex.TP1, forex.SymbolValue, forex.ActionType);
					decimal tp2Pips = MoneyManager.GetPips(forex.Symbol, forex.TP2, forex.SymbolValue, forex.ActionType);
					decimal currentPips = MoneyManager.GetPips(forex.Symbol, (decimal)currentPriceTP3, forex.SymbolValue, forex.ActionType);
					bool tp1Reached = currentPips >= tp1Pips;
					bool tp2Reached = currentPips >= tp2Pips;
					// The breakeven flags and the partial-closure flags are kept apart, so each
					// action fires once per target independently.
					bool isTP1Hit = tp1Reached && !forex.UniqueTp1WasBETP3;
					bool isTP2Hit = tp2Reached && !forex.UniqueTp2WasBE;
					bool wasPartialTP1toTP3 = tp1Reached && !forex.WasPartialTP1toTP3;
					bool wasPartialTP2toTP3 = tp2Reached && !forex.WasPartialTP2toTP3;
					// Only the TP1 branch requires the default activation setting; the TP2 branch
					// below does not check it.
					if (isTP1Hit && SettingsManager.Options.UseSmartTPUnique && SettingsManager.Options.SmartTPUniqueActivation == default && !SettingsManager.Options.UseSmartLaunch)
					{
						decimal newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtEntryPrice, currentOrderTP3);
						if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)newSl, currentOrderTP3.StopLoss))
						{
							LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblBreakevenmodifiedAt + " " + UIResources.lblSlMovedAt + newSl + " " + UIResources.lblfor + " ", UIResources.lblSmartTpUnique);
							Result finalResponse = ModifyTradeWithDynamicBreakeven(forex.OrderNumberTP3, (double)newSl, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, true, false, 0);
							if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
							{
								TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
							}
							if (!forex.TP3ModificationFailed && !finalResponse.Success)
							{
								// Clearing isTP1Hit leaves UniqueTp1WasBETP3 false, so the first
								// failed move is retried on the next call.
								isTP1Hit = false;
								forex.TP3ModificationFailed = true;
							}
							else
							{
								forex.SLModified = true;
							}
						}
					}
					if (isTP2Hit && SettingsManager.Options.UseSmartTPUnique && !SettingsManager.Options.UseSmartLaunch)
					{
						decimal newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtEntryPrice, currentOrderTP3);
						if ((decimal)currentOrderTP3.StopLoss == newSl)
						{
							newSl = MoneyManager.GetNewSlFromTP(forex, SLType.AtProfitTarget1, currentOrderTP3);
						}
						if (MoneyManager.UniqueBreakevenAllowModification(forex, currentOrderTP3.OpenPrice, (double)newSl, currentOrderTP3.StopLoss))
						{
							LogTrade(forex.Description(), forex.ActionType, forex.Symbol, UIResources.lblBreakevenVerifiedat + " " + UIResources.lblSlMovedAt + newSl + " " + UIResources.lblfor + " ", UIResources.lblSmartTpUnique);
							Result finalResponse = ModifyTradeWithDynamicBreakeven(forex.OrderNumberTP3, (double)newSl, currentPriceTP3, currentOrderTP3.TakeProfit, currentOrderTP3.Expiration, forex, true, false, 0);
							if (!finalResponse.Success && !string.IsNullOrEmpty(finalResponse.ErrorMessage))
							{
								TelegramClientManager.SendCustomMessage(finalResponse.ErrorMessage);
							}
							if (!forex.TP3ModificationFailed && !finalResponse.Success)
							{
								// Same retry rule as for TP1: UniqueTp2WasBE stays false after a
								// first failure.
								isTP2Hit = false;
								forex.TP3ModificationFailed = true;
							}
							else
							{
								forex.SLModified = true;
							}
						}
					}
					// One partial closure covers the call even when TP1 and TP2 are both crossed
					// at once.
					if ((wasPartialTP1toTP3 || wasPartialTP2toTP3) && SettingsManager.Options.UseWhenTpIsHit && SettingsManager.Options.UsePartialClosure)
					{
						JobPartialClosure(forex.OrderNumberTP3, forex, false, null, true).Wait();
					}
					// These flags are set whether or not partial closure is enabled. A target
					// crossed while the options were off will not close later.
					if (wasPartialTP1toTP3)
					{
						forex.WasPartialTP1toTP3 = true;
					}
					if (wasPartialTP2toTP3)
					{
						forex.WasPartialTP2toTP3 = true;
					}
					if (isTP1Hit)
					{
						forex.UniqueTp1WasBETP3 = true;
					}
					if (isTP2Hit)
					{
						forex.UniqueTp2WasBE = true;
					}
				}
				else if (currentOrderTP3 == null)
				{
					// A ticket that is neither open nor in history leaves TP3 unfinished, so the
					// next call looks again.
					if (!IsOrderInHistory(forex.OrderNumberTP3))
					{
						return null;
					}
					// Found in history: TP3 is finished, with local time as its end, since no
					// close time is at hand.
					forex.TP3Finish = true;
					forex.EndDateTP3 = DateTime.Now;
					return null;
				}
				else
				{
					// A closed order gives its broker close time; the order is still returned to
					// the caller.
					forex.EndDateTP3 = currentOrderTP3.CloseTime;
					forex.TP3Finish = true;
				}
			}
			return currentOrderTP3;
		}
	}
}
