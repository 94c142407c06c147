using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WellaVo.Bot.Resources;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Constants;
using WellaVo.Services;
using WellaVo.Managers;
using MetatraderApi;
using RestClientBotty;
using MetaTraderManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
	private Result SecuriseTP1(ForexItem forexItem, int nbTimesDynamicBEActivated = 0, decimal currentTrailingStopPrice = 0)
	{
		Result result = Result.FromSucces();
		if (forexItem.HasTP1 && !forexItem.TP1Finish && !forexItem.TP1Canceled)
		{
			//Get order from MT
			var tP1Order = GetOrder(forexItem.OrderNumberTP1).Result;
			if (tP1Order?.Action != null && MetatraderHelper.IsOderAction(tP1Order.Action))
			{
				return Result.FromErrorMessage(UIResources.butCantSecurisePendingOrder);
			}
			else if (tP1Order != null && !tP1Order.ErrorFromMtApi)
			{
				decimal breakeven = MoneyManager.GetNewSlFromTP1Win(forexItem, tP1Order);
				if (MoneyManager.UniqueBreakevenAllowModification(forexItem, tP1Order.OpenPrice, (double)breakeven, tP1Order.StopLoss))
				{
					result = SetPendingStopLoss(forexItem.OrderNumberTP1, (double)breakeven, tP1Order.CurrentPrice, tP1Order.TakeProfit, tP1Order.Expiration, forexItem, SettingsManager.Options.UsePartialClosureSmartSecure == false, false).Result;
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
							currentTrailingStopPrice = MoneyManager.GetNewSlWithPipsUnder(new decimal(tP1Order.OpenPrice), forexItem.Symbol, findLastActivatedProfitObjectifAdjustment,forexItem.ActionType);
							result = SecuriseTP1(forexItem, nbTimesDynamicBEActivated, currentTrailingStopPrice);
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

	private Result SecuriseTP2(ForexItem forexItem, int nbTimesDynamicBEActivated = 0, decimal currentTrailingStopPrice = 0)
	{
		Result result = Result.FromSucces();
		if (forexItem.HasTP2 && !forexItem.TP2Finish && !forexItem.TP2Canceled && !forexItem.IsPendingTP2)
		{
			//Get order from MT
			var TP2Order = GetOrder(forexItem.OrderNumberTP2).Result;
			if (TP2Order?.Action != null && MetatraderHelper.IsOderAction(TP2Order.Action))
			{
				return Result.FromErrorMessage(UIResources.butCantSecurisePendingOrder);
			}
			else if (TP2Order != null && !TP2Order.ErrorFromMtApi)
			{
				decimal price = new decimal(TP2Order.CurrentPrice);
				decimal breakeven = !forexItem.UniqueTp1WasBE ? MoneyManager.GetNewSlFromTP1Win(forexItem, TP2Order) : MoneyManager.GetNewSlWithPipsUnder(price, forexItem.Symbol, MoneyManager.ShouldAjustPips(forexItem.Symbol) ? 40 : 38, forexItem.ActionType);
				//Get pips
				if (MoneyManager.GetPips(forexItem.Symbol, breakeven, forexItem.SymbolValue, forexItem.ActionType) < 0)
				{
					breakeven = MoneyManager.GetNewSlFromTP1Win(forexItem, TP2Order);
				}
				if (MoneyManager.UniqueBreakevenAllowModification(forexItem, TP2Order.OpenPrice, (double)breakeven, TP2Order.StopLoss))
				{
					result = SetPendingStopLoss(forexItem.OrderNumberTP2, (double)breakeven, TP2Order.CurrentPrice, TP2Order.TakeProfit, TP2Order.Expiration, forexItem, SettingsManager.Options.UsePartialClosureSmartSecure == false, false).Result;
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
			var TP3Order = GetOrder(forexItem.OrderNumberTP3).Result;
			if (TP3Order?.Action != null && MetatraderHelper.IsOderAction(TP3Order.Action))
			{
				return Result.FromErrorMessage(UIResources.butCantSecurisePendingOrder);
			}
			else if (TP3Order != null && !TP3Order.ErrorFromMtApi)
			{
				decimal price = new decimal(TP3Order.CurrentPrice);
				decimal breakeven = (forexItem.UniqueTp1WasBE || forexItem.UniqueTp1WasBETP3) ? MoneyManager.GetNewSlWithPipsUnder(price, forexItem.Symbol, MoneyManager.ShouldAjustPips(forexItem.Symbol) ? 40 : 38, forexItem.ActionType) : MoneyManager.GetNewSlFromTP1Win(forexItem, TP3Order);
				//Get pips
				if (MoneyManager.GetPips(forexItem.Symbol, breakeven, forexItem.SymbolValue, forexItem.ActionType) < 0)
				{
					breakeven = MoneyManager.GetNewSlFromTP1Win(forexItem, TP3Order);
				}
				if (MoneyManager.UniqueBreakevenAllowModification(forexItem, TP3Order.OpenPrice, (double)breakeven, TP3Order.StopLoss))
				{
					result = SetPendingStopLoss(forexItem.OrderNumberTP3, (double)breakeven, TP3Order.CurrentPrice, TP3Order.TakeProfit, TP3Order.Expiration, forexItem, SettingsManager.Options.UsePartialClosureSmartSecure == false, false).Result;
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

	private void AddMessageTrade(bool processingMessage)
	{
		Task.Run(async () =>
		{
			while (!Impl.QuitApplication)
			{
				try
				{
					if (MetaTraderManager.IsConnected && MetaTraderManager.IsMtApiWorking())
					{
						//check when the trade ID exists on metatrader
						Result resultCheck = await TradeManager.CheckTradeMtOpenedOrderExist();
						if (!resultCheck.Success)
						{
							DebugManager.WriteLineTimed("Error in CheckTradeMtOpenedOrderExist: " + resultCheck.ErrorMessage);
						}
					}
					else
					{
						DebugManager.WriteLineTimed("MetaTrader not inited to check trade");
					}
					if (SettingsManager.Options.Wtlg != null)
					{
						SettingsManager.Options.Wtlg.Process();
						SettingsManager.Save(false);
					}
				}
				catch (Exception ex)
				{
					DebugManager.WriteLineTimed("Error in AddMessageTrade thread caught: " + ex);
				}
				Task.Delay(Convert.ToInt32(TimeSpan.FromSeconds(5).TotalMilliseconds)).Wait();
			}
		});
	}

	private void ProcessCommandCheck(string commandCheck)
	{
		if (commandCheck == nk)
		{
			return;
		}

		nk = commandCheck;
		if (SettingsManager.Options.Bot?.BotChat is not null)
		{
			ProcessPublicTelegramCommand(commandCheck, ru, false).Wait();
			return;
		}

		WriteMessageToOurTelegram(commandCheck, true);
	}

	private void NotifyPublicChannelState(bool isActif)
	{
		ThreadManager.InvokeOnMainThread(() =>
		{
			App.MainViewModel.IsRunningActively = isActif;
			App.BotViewModel.NotifyPublicTradeHasStopped(isActif);
			App.MainWindowViewModelStatic.TradeManagerStatus = App.MainViewModel.IsRunningActively;
			App.MainWindowViewModelStatic.IsChatChannelInvalid = !isActif;
			App.MainViewModel.Save();
		});
	}

	private Task<ForexItemResult> ProcessTelegramMessageCommand(string cmd, string msgClientId, TelegramChat ourChannel, string messageContent, bool isBot, string processInfo, bool isCheckBot, List<Task> listTaskSimulation, bool isReadingRule, long messageID)
	{
		MsgProcessHelper parms = new MsgProcessHelper();
		parms.closedTradeResult = "Unknow result";
		parms.messageContent = messageContent;
		parms.threadResult = -1;

		List<string> listReport = new List<string>();
		ForexItemResult tCommand = new ForexItemResult();

		if (SettingsManager.Options.Bot is not null && SettingsManager.Options.Bot.IsActif == true
			|| SettingsManager.Options.Bot is not null && SettingsManager.Options.Bot.IsActif == false)
		{

		}
		else
		{
			return Task.FromResult(tCommand);
		}


		return Task.Run(() =>
		{
			listReport.Add(string.Format("{0} {1} - Reading... command localization"
				, DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss")
				, msgClientId));
			string pattern1 = @"(?<=/).+?(?=@)";
			Regex reg = new Regex(pattern1);
			Match mat = reg.Match(cmd);
			string commandName = string.Empty;
			if (mat.Success)
			{
				commandName = mat.Value.ToLower(CultureInfo.InvariantCulture);
			}

			if (SettingsManager.Options.Bot is not null && SettingsManager.Options.Bot.IsActif == true
				|| SettingsManager.Options.Bot is not null && SettingsManager.Options.Bot.IsActif == false)
			{

			}
			else
			{
				return tCommand;
			}

			listReport.Add(string.Format("{0} {1} - Executing {2}", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"), msgClientId, commandName));
			try
			{
				switch (commandName)
				{
					case "debug":
						break;
					case "start":
						ProcessCommand_Start(cmd, ourChannel, msgClientId, listReport);
						break;
					case "help":
						ProcessCommand_Help(cmd, ourChannel, msgClientId, listReport);
						break;
					case "grantcontrol":
						ProcessCommand_GrantControl(cmd, ourChannel, msgClientId, listReport);
						break;
					case "showwelcomemessage":
						ProcessCommand_ShowOurWelcomeMessage(cmd, ourChannel, msgClientId, listReport);
						break;
					case "showpublicwelcomemessage":
						ProcessCommand_ShowPublicWelcomeMessage(cmd, ourChannel, msgClientId, listReport);
						break;
					case "tradelog":
						ProcessCommand_TradeLog(cmd, ourChannel, msgClientId, listReport);
						break;
					case "changetrade":
						ProcessCommand_ChangeTrade(cmd, ourChannel, msgClientId, listReport, isBot);
						break;
					case "closeoneopenedtrade":
						ProcessCommand_CloseOneOpenedTrade(cmd, ourChannel, msgClientId, listReport, isBot);
						break;
					case "cancelonependingtrade":
						ProcessCommand_CancelOnePendingOpenedTrade(cmd, ourChannel, msgClientId, listReport, isBot);
						break;
					case "executetrade":
						ProcessCommand_ExecuteTrade(cmd, ourChannel, msgClientId, listReport, isBot, processInfo, isCheckBot, listTaskSimulation, isReadingRule, parms, messageID);
						break;
					case "moneymanagement":
					case "moneymangement":
					case "moneymannagement":
						ProcessCommand_MoneyManagement(cmd, ourChannel, msgClientId, listReport, commandName);
						break;
					default:
						break;
				}

				ApplicationManager.ForcedStartHour = null;
			}
			catch (Exception ex)
			{
				tCommand.Result = new Result()
				{
					ErrorMessage = "error ProcessTelegramMessageCommand: " + ex.ToString(),
					Success = false
				};

				Tuple<string, string> mtInfo = MetaTraderManager.IsMtApiWorkingWithInformation();
				listReport.Add(string.Concat("In ProcessTelegramMessageCommand, thrown an exception : ", ex.ToString()));
				listReport.Add(string.Concat("Error", mtInfo.Item1));
				MetaTraderManager.DisconnectAsync().Wait();
				ProcessPublicMessageCommand_ConnectMT().Wait();
			}
			finally
			{
				parms.ListReport.AddRange(listReport);
				if (SettingsManager.Options.Wtlg != null)
				{
					SettingsManager.Options.Wtlg.Processafter();
					SettingsManager.Save(false);
				}
				if (App.MainViewModel.TradeManager.SelectedForexItem != null)
				{
					tCommand.Result = new Result() { Success = true };
					tCommand.ForexItem = App.MainViewModel.TradeManager.SelectedForexItem;
					Tuple<bool, ForexItem> groupedForexItem = GroupsManager.GetGroupedForexItem(ProtobufManager.CurrentItemsAppManager_TradeManager, App.MainViewModel.TradeManager.SelectedForexItem.Symbol);
					if (groupedForexItem.Item2 != null)
					{
						tCommand.GroupedForexItem = new ForexItemResult() { ForexItem = groupedForexItem.Item2, Result = new Result() { Success = true } };
					}
					ProtobufManager.CurrentItemsAppManager_TradeManager.SelectedForexItem = null;
				}
				else
				{
					listReport?.Add($"No trade selected to manage");
				}
				AppHelperCommon.WriteTrace(ContextualMenuLog.ExecuteTradeSymbol, JsonConvertBotty.WriteToFile(parms));
			}

			return tCommand;
		});
	}

	private void ProcessCheckClosingTrade()
	{
		Task.Run(() =>
		{
			if (SettingsManager.Options.Bot is not null && SettingsManager.Options.Bot.IsActif == true
				|| SettingsManager.Options.Bot is not null && SettingsManager.Options.Bot.IsActif == false)
			{

			}
			else
			{
				return;
			}

			App.MainWindowViewModelStatic.TotalMoneyGainFromCheckFirstTP = MoneyManager.TotalGeneratedMoneyFromFirstTpGrandtotal;
			App.MainWindowViewModelStatic.TotalMoneyGainFromCheckSecondTP = MoneyManager.TotalGeneratedMoneyFromSecondTpGrandtotal;
			App.MainWindowViewModelStatic.TotalMoneyGainFromCheckThirdTP = MoneyManager.TotalGeneratedMoneyFromThirdTpGrandtotal;
			App.MainWindowViewModelStatic.TotalMoneyGainFromCheckForexResult = MoneyManager.TotalGeneratedMoneyFromForexResultGrandtotal;
			App.MainWindowViewModelStatic.TotalMoneyGainFromAllStrat = MoneyManager.TotalGeneratedMoneyFromAllStratGrandtotal;
			if (MetaTraderManager.IsConnected && MetaTraderManager.IsMtApiWorking() == false)
			{
				return;
			}
			Tuple<Result, Dictionary<int, bool>> list = MoneyManager.CheckTotalMoneyTradeMT(DayTradeLog.FromJson(TradeManager.TradeMoneyManagement.CurrentLogDay.EntireContent));
			Result item = list.Item1;

			if (item.Success)
			{
				List<Tuple<string, string>> list2 = (from forexItem in ProtobufManager.CurrentItemsAppManager_TradeManager.Table
													 where forexItem is { TradingManagementOption: TradingManagementOptionConstant.TradingManagementOption_Perso_Ichimoku, TakeProfit2: 0f }
													 select new Tuple<string, string>($"{forexItem.Symbol}", $"{StringHelper.TimeFrameDefaultToString(forexItem.TimeFrameDefault, includeInfoForUser: false, "")}")).ToList();
				MoneyManager.SecurityCheckTradingManagementOption(statChecking: true, list2, val2: false, shortercheck: true, makecashout: true, makeBreakevenAfterTP1: true, makeChangeSL: true, val3: true, (FilterHelperData[])MoneyManager.FilterHelperDatas.ToArray());
			}
		});
	}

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

		DateTime firstMissing = nt.GetOrAdd(ticket, DateTime.UtcNow);
		if (DateTime.UtcNow - firstMissing < nu)
		{
			return false;
		}

		nt.TryRemove(ticket, out _);
		return true;
	}
}
