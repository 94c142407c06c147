/*
 * Adapts an MtApiClient terminal connection to IMetaTraderClient, covering account values, symbol
 * properties, order lookup and sending, charts and connection state. Most reads go through
 * _mtApiClient, and many of them report exceptions through OnLog and return -1 (UnSuccesValue) or
 * a default instead of throwing. MarketInfo is the shared path for symbol properties: it returns
 * -1 for a symbol whose digit count is 0 unless told to ignore that, and it selects an unselected
 * symbol and blocks 500 ms before reading. GetAllSymbols caches the symbol list under a lock, and
 * the disconnect handler empties that cache so the next call reloads it. Only the parameterless
 * constructor subscribes to connection changes, which raise ConnectionStateChanged and set
 * WasConnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using MtApi;
using MetatraderApi.Model;
using TradingAPI.MT4Server;

namespace MetatraderApi.Client.Legacy
{
	public partial class Metatrader4Client : IMetaTraderClient
	{
		/// <summary>
		/// Sentinel returned when the client is null, a symbol is disabled (digits 0), or a
		/// property lookup throws.
		/// </summary>
		private const double UnSuccesValue = -1;
		/// <summary>
		/// Slippage passed to every OrderSend call below.
		/// </summary>
		private const int Slippage = 3;
		/// <summary>
		/// Pause after SelectSymbol in both MarketInfo overloads; it blocks the calling thread.
		/// </summary>
		private const int WaitMs = 500;
		/// <summary>
		/// GetLastError code that makes GetOrder return null when order selection fails.
		/// </summary>
		private const int Internal = 4108;

		private readonly MtApiClient _mtApiClient;

		/// <summary>
		/// Does not subscribe to ConnectionStateChanged, so with this constructor WasConnected and
		/// ConnectionStateChanged never update; methods that check for null return defaults when
		/// client is null.
		/// </summary>
		public Metatrader4Client(MtApiClient client)
		{
			_mtApiClient = client;
		}

		/// <summary>
		/// With force, always opens a new M5 chart; otherwise walks the charts from ChartFirst
		/// through ChartNext until -1 and returns the first chart on the symbol before opening one.
		/// Returns -1 only for a null client.
		/// </summary>
		public long ShowChart(string symbol, bool force = true)
		{
			long res = -1;
			if (_mtApiClient == null)
				return res;

			if (force)
			{
				res = _mtApiClient.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_M5);
			}
			else
			{
				var chartId = _mtApiClient.ChartFirst();
				while (chartId != -1)
				{
					var chartSymbol = _mtApiClient.ChartSymbol(chartId);
					// The comparison ignores case by lowering both sides, so "eurusd" matches
					// "EURUSD".
					var isSameSymbol = chartSymbol.ToLower().Equals(symbol.ToLower());
					if (isSameSymbol)
					{
						return chartId;
					}

					chartId = _mtApiClient.ChartNext(chartId);
				}

				res = _mtApiClient.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_M5);
			}

			return res;
		}

		public Metatrader4Client()
		{
			_mtApiClient = new MtApiClient();
			_mtApiClient.ConnectionStateChanged += MtApiClientOnConnectionStateChanged;
		}

        public event Action<MetatraderConnectionState> ConnectionStateChanged;

		public event Action<string> OnLog;

	
		public bool WasConnected { get; private set; }

		public double AccountBalance()
		{
			var client = _mtApiClient;
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			return client == null ? UnSuccesValue : client.AccountBalance();
		}

		public double AccountEquity()
		{
			var client = _mtApiClient;
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			return client == null ? UnSuccesValue : client.AccountEquity();
		}

		public double GetDigitCount(string symbol)
		{
			var client = _mtApiClient;
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			return client == null ? UnSuccesValue : client.MarketInfo(symbol, MarketInfoModeType.MODE_DIGITS);
		}

		/// <summary>
		/// Lookup by ticket in history; if it throws, the whole history list is scanned instead,
		/// and no match gives a MetatraderOrder built from null.
		/// </summary>
		public IMetatraderOrder GetHistoricOrder(long orderNumber)
		{
			IMetatraderOrder res = null;
			try
			{
				res = new MetatraderOrder(
							_mtApiClient.GetOrder((int)orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_HISTORY), true);
			}
			catch (Exception exception)
			{
                OnLog?.Invoke(nameof(GetHistoricOrder));

                OnLog?.Invoke(exception.ToString());

                res = new MetatraderOrder(
					_mtApiClient.GetOrders(OrderSelectSource.MODE_HISTORY)
								.FirstOrDefault(o => o.Ticket == orderNumber), true);

			}
			return res;
		}

		/// <summary>
		/// Gives -1 when MarketInfo rejects a disabled symbol or the call throws; the max lot, min
		/// lot, tick size and tick value getters follow the same pattern.
		/// </summary>
		public double GetLotStep(string symbol)
		{
			double res = UnSuccesValue;
			try
			{
				res = MarketInfo(symbol, MarketInfoModeType.MODE_LOTSTEP);
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetLotStep));
				OnLog?.Invoke(exception.ToString());
			}
			return res;
		}

		public double GetMaximumLot(string symbol)
		{
			double res = UnSuccesValue;
			try
			{
				res = MarketInfo(symbol, MarketInfoModeType.MODE_MAXLOT);
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetMaximumLot));
				OnLog?.Invoke(exception.ToString());
			}
			return res;
		}

		public double GetMinLot(string symbol)
		{
			double res = UnSuccesValue;
			try
			{
				res = MarketInfo(symbol, MarketInfoModeType.MODE_MINLOT);
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetMinLot));
				OnLog?.Invoke(exception.ToString());
			}
			return res;
		}

		/// <summary>
		/// Counts open trades; unlike GetOrdersCount, it has no null check on the client.
		/// </summary>
		public int GetOpenOrdersCount()
		{
			int res = _mtApiClient.GetOrders(OrderSelectSource.MODE_TRADES).Count;
			return res;
		}

		/// <summary>
		/// Returns 0 when the call throws, but -1 when MarketInfo rejects a disabled symbol.
		/// </summary>
		public int GetProfitCalculationMode(string symbol)
		{
			int res = 0;
			try
			{
				res = (int)MarketInfo(symbol, MarketInfoModeType.MODE_PROFITCALCMODE);

			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetProfitCalculationMode));
				OnLog?.Invoke(exception.ToString());
			}
			return res;
		}

		/// <summary>
		/// A disabled symbol's -1 is cast to ProfitMode as well, and Enum.ToString prints the
		/// number when no member matches.
		/// </summary>
		public string GetProfitCalculationModeString(string symbol)
		{
			ProfitMode mode = ProfitMode.Forex;            // By default Forex.
			string res = mode.ToString();

			try
			{
				mode = (ProfitMode)(int)MarketInfo(symbol, MarketInfoModeType.MODE_PROFITCALCMODE);
				res = mode.ToString();
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetProfitCalculationModeString));
				OnLog?.Invoke(exception.ToString());
			}

			return res;
		
		}

		/// <summary>
		/// Tries open trades first; any failure falls back to history with the historic flag set,
		/// and a second failure propagates.
		/// </summary>
		public IMetatraderOrder GetRunningOrder(long orderNumber)
		{
			IMetatraderOrder res;
			try
			{
				res = new MetatraderOrder(
							_mtApiClient.GetOrder((int)orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_TRADES), false);
			}
			catch
			{
				res = new MetatraderOrder(
							_mtApiClient.GetOrder((int)orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_HISTORY), true);
			}
			return res;

		}

		public double GetTickSize(string symbol)
		{
			double res = UnSuccesValue;
			try
			{
				res = MarketInfo(symbol, MarketInfoModeType.MODE_TICKSIZE);
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetTickSize));
				OnLog?.Invoke(exception.ToString());
			}
			return res;

		}

		public double GetTickValue(string symbol)
		{
			double res = UnSuccesValue;
			try
			{
				res = MarketInfo(symbol, MarketInfoModeType.MODE_TICKVALUE);
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(GetTickValue));
				OnLog?.Invoke(exception.ToString());
			}
			return res;
		}

		/// <summary>
		/// Empty string for a null client or a null server name.
		/// </summary>
		public string AccountServer()
		{
			var client = _mtApiClient;
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			return (client == null ? null : client.AccountServer()) ?? string.Empty;
		}

		/// <summary>
		/// Starts a connection to the local terminal on the given port and returns without waiting;
		/// errorMessage is always empty, and the outcome arrives through the connection event.
		/// </summary>
		public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443)
		{
			errorMessage = string.Empty;

			var client = _mtApiClient;
		
			if (client == null) return;

			client.BeginConnect("127.0.0.1", port);
		}

		/// <summary>
		/// WasConnected is cleared before disconnecting; any exception from BeginDisconnect,
		/// including a null client, is swallowed.
		/// </summary>
		public void DisconnectClient()
		{
			WasConnected = false;
			try
			{
				_mtApiClient.BeginDisconnect();
			}
			catch
			{
			}
		}

		/// <summary>
		/// An account counts as investor when ACCOUNT_TRADE_ALLOWED is 0.
		/// </summary>
		public bool IsInvestor()
		{
			bool res = _mtApiClient.AccountInfoInteger(EnumAccountInfoInteger.ACCOUNT_TRADE_ALLOWED) == 0;
			return res;
		}

		/// <summary>
		/// Loads the symbol cache if it is empty; the match is exact and case-sensitive.
		/// </summary>
		public bool SymbolExist(string symbol)
		{
			bool res = GetAllSymbols().Contains(symbol);
			return res;
		}

		public void Reconnect(string host, int port)
		{
			var client = _mtApiClient;
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			if (client == null) return;
			client.BeginConnect("127.0.0.1", port);
		}

		private string ErrorDescription(int error)
		{
			var client = _mtApiClient;
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			return (client == null ? null : client.ErrorDescription(error)) ?? string.Empty;
		}

		/// <summary>
		/// A null client passes error 0 to ErrorDescription.
		/// </summary>
		public string GetLastError()
		{
			var client = _mtApiClient;
			var lastError = (client == null) ? 0 : client.GetLastError();
			return ErrorDescription(lastError);
		}

		/// <summary>
		/// A failed OrderSelect returns null only for the Internal error; other errors still go on
		/// to GetOrder. The result is marked non-historic whatever selectSource is.
		/// </summary>
		public IMetatraderOrder GetOrder(long orderNumber, OrderSelectMode selectMode, OrderSelectSource selectSource)
		{
		      try
			{
				if (!_mtApiClient.OrderSelect((int)orderNumber, selectMode, selectSource))
				{
					OnLog?.Invoke("GetLastError");
					var error = _mtApiClient.GetLastError();
					if (error == Internal)
					{
						OnLog?.Invoke("null");
						return null;
					}
				}
				var mtOrder = _mtApiClient?.GetOrder((int)orderNumber, selectMode, selectSource);
				return new MetatraderOrder(mtOrder, false);
			}
			catch (Exception exception)
			{
				var exp = exception as MtExecutionException;
				// An ExecutionError gives a placeholder order built with the true flag instead of
				// a list scan.
				if (exp != null && exp.ErrorCode == MtErrorCode.ExecutionError)
				{
					OnLog?.Invoke(nameof(GetOrder));
					return new MetatraderOrder(true);
				}

				try
				{
					OnLog?.Invoke("GetOrders");
					OnLog?.Invoke(exception.ToString());
					// A null client yields an empty list, so the scan gives a MetatraderOrder
					// built from null.
					var orderList = _mtApiClient?.GetOrders(selectSource) ?? new List<MtOrder>();
					return new MetatraderOrder(orderList.FirstOrDefault(o => o.Ticket == orderNumber), false);
				}
				catch (MtExecutionException execExp)
				{
					// The fallback scan follows the same ExecutionError rule; any other execution
					// error is rethrown.
					if (execExp.ErrorCode == MtErrorCode.ExecutionError)
					{
						OnLog?.Invoke(nameof(GetOrder));
						return new MetatraderOrder(true);
					}
					OnLog?.Invoke(nameof(GetOrder));
					throw;
				}
			}
	    }

		/// <summary>
		/// 0 for a null client.
		/// </summary>
		public int GetOrdersCount(OrderSelectSource orderSelectSource)
		{
			var client = _mtApiClient;
			return client == null ? 0 : client.GetOrders(orderSelectSource).Count;
		}

		/// <summary>
		/// Checks the symbol of chart 0; digits 0 marks it disabled, and the chart is closed when
		/// close is true. With a null client the lifted comparison null == 0 is false, so it
		/// returns false.
		/// </summary>
		public bool IsPairDisabled(bool close = true)
		{
			var symbol = _mtApiClient?.ChartSymbol(0) ?? string.Empty;
			var res = _mtApiClient?.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_DIGITS) == 0;

			if (res && close)
			{
				_mtApiClient.ChartClose(0);
			}

			return res;
		}

		public bool ClientIsNull()
		{
			return _mtApiClient == null;
		}

		/// <summary>
		/// Throws when the client is null.
		/// </summary>
		public bool IsConnected()
		{
			return _mtApiClient.ConnectionState == MtConnectionState.Connected;
		}

		/// <summary>
		/// Gives false when the check throws.
		/// </summary>
		public bool IsPairDisabled(string symbol)
		{
			var res = false;
			try
			{
				res = _mtApiClient.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_DIGITS) == 0;
			}
			catch (Exception exception)
			{
				OnLog?.Invoke(nameof(IsPairDisabled));
				OnLog?.Invoke(exception.ToString());
			}
			return res;
		}
		/// <summary>
		/// Example: a symbol with digits 0 and ignoreDisabledPair false returns -1 at once; a
		/// symbol with SYMBOL_SELECT 0 is selected first, then the read waits 500 ms.
		/// </summary>
		public double MarketInfo(string symbol, MarketInfoModeType marketInfoModeType, bool ignoreDisabledPair = false, bool wait = true)
		{
			if (_mtApiClient.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_DIGITS) == 0 &&
				!ignoreDisabledPair)
				return UnSuccesValue;

			if (_mtApiClient.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT) == 0)
			{
				SelectSymbol(symbol);
				Task.Delay(WaitMs).Wait();
			}

			return (double)_mtApiClient?.MarketInfo(symbol, marketInfoModeType);
		}

		/// <summary>
		/// Same checks as the overload above, but the MarketInfo mode comes from the trade action
		/// through MetaTraderManager.GetMarketInfoModeType; OrderSend uses it for its price.
		/// </summary>
		public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
		{
			if ((_mtApiClient.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_DIGITS) == 0) && !ignoreDisabledPair)
				return UnSuccesValue;

			if (_mtApiClient.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT) == 0)
			{
				SelectSymbol(symbol);
				Task.Delay(WaitMs).Wait();
			}

			return (double)_mtApiClient?.MarketInfo(symbol, MetaTraderManager.GetMarketInfoModeType(ACTION_TYPE));

		}

		/// <summary>
		/// An empty comment becomes "-". When IsOderAction is false, the order goes out at the
		/// MarketInfo price for the action rather than itemSymbolValue, and a null client returns
		/// 0.
		/// </summary>
		public long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots, double itemSymbolValue, double itemStopLoss, double itemTp1, string comment, DateTime expiration, int slippage)
		{
			var currentTime = new DateTime();
			var span = new TimeSpan();
			if (string.IsNullOrEmpty(comment))
				comment = "-";

			if (!MetatraderHelper.IsOderAction(tradeOperation))
				return _mtApiClient?.OrderSend(itemSymbol, MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, MarketInfo(itemSymbol, tradeOperation), Slippage,
										   itemStopLoss, itemTp1, comment) ?? 0;

			long sendTicketNum;

			// Moves expiration onto the terminal clock: the time left until the local expiration
			// is added to TimeCurrent. Example: expiration two hours ahead and server time 10:00
			// give 12:00.
			span = expiration.ToUniversalTime() - DateTime.UtcNow;
			currentTime = _mtApiClient.TimeCurrent();
			currentTime += span;

			try
			{
				sendTicketNum = _mtApiClient?.OrderSend(itemSymbol, MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, itemSymbolValue, Slippage,
										   itemStopLoss, itemTp1, comment, 0, currentTime) ?? 0;
			}
			catch (MtExecutionException execExp)
			{
				// Only ErrorInvalidOrderProperties triggers a resend, which drops the magic number
				// and expiration; any other execution error propagates.
				if (execExp.ErrorCode == MtErrorCode.ErrorInvalidOrderProperties)
				{
					OnLog?.Invoke(execExp.Message + "Waiting for answer .. ");
					sendTicketNum = _mtApiClient?.OrderSend(itemSymbol, MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, itemSymbolValue, Slippage,
										   itemStopLoss, itemTp1, comment) ?? 0;
				}
				else
				{
					throw;
				}
			}
			return sendTicketNum;
		}

		/// <summary>
		/// Logs the status and message, then maps them to MetatraderConnectionState. Only
		/// Disconnected empties the symbol cache, and statuses not listed map to Disconnected
		/// without clearing it.
		/// </summary>
		private void MtApiClientOnConnectionStateChanged(object sender, MtConnectionEventArgs args)
		{
			OnLog?.Invoke(args.Status.ToString());
			OnLog?.Invoke(args.ConnectionMessage);

			MetatraderConnectionState state;
			switch (args.Status)
			{
				case MtApi.MtConnectionState.Connected:
					state = MetatraderConnectionState.Connected;
					WasConnected = true;
					break;
				case MtConnectionState.Connecting:
					state = MetatraderConnectionState.Connecting;
					break;
				case MtConnectionState.Disconnected:
					state = MetatraderConnectionState.Disconnected;

					_symbols.Clear();
					break;
				case MtConnectionState.Failed:
					state = MetatraderConnectionState.Failed;
					break;
				default:
					state = MetatraderConnectionState.Disconnected;
					break;
			}

			ConnectionStateChanged?.Invoke(state);
		}

		/// <summary>
		/// Null when the search throws or yields no result object.
		/// </summary>
		public BrokerCompanyWrap[] GetBrokerCompany(string search)
		{
		    try
		    {
		        BrokerCompanyWrapResult result = BrokerCompanyWrapResult.FromBrokerCompany(Broker.Search(search));
		        return result != null ? result.Result : null;
		    }
		    catch (Exception exception)
		    {
		        OnLog?.Invoke(exception.Message);

		        return null;
		    }
		}

		/// <summary>
		/// Spread in points times point size gives the spread in price units, e.g. 20 × 0.00001 =
		/// 0.0002.
		/// </summary>
		public double GetBrokerSpread(string symbol)
		{
			var tickSize = _mtApiClient.MarketInfo(symbol, MarketInfoModeType.MODE_SPREAD);
			var point = _mtApiClient.MarketInfo(symbol, MarketInfoModeType.MODE_POINT);
			return tickSize * point;
		}

		public string GetWalletSymbol()
		{
			var answer = _mtApiClient.AccountCurrency();
			return answer;
		}

		/// <summary>
		/// Empty string for a null client.
		/// </summary>
		public string GetAccountNumber()
		{
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			return _mtApiClient?.AccountNumber().ToString() ?? string.Empty;
		}

		private readonly object _useLockObject = new object();
		/// <summary>
		/// Filled by GetAllSymbols and emptied on disconnect; an empty list means it must be
		/// reloaded.
		/// </summary>
		private readonly List<string> _symbols = new List<string>();

		/// <summary>
		/// Get all symbols of the terminal, loaded once and cached.
		/// </summary>
		public string[] GetAllSymbols()
		{
			// Loads only while the cache is empty, reading every terminal symbol by index rather
			// than only the selected ones. A load that throws midway leaves the names added so far
			// cached, and later calls return them without reloading. Failures return an empty
			// array.
			lock (_useLockObject)
			{
				try
				{
					bool needReload = !_symbols.Any();
					if (needReload)
					{
						int total = _mtApiClient.SymbolsTotal(false);

						for (int symbolIndex = 0; symbolIndex < total; symbolIndex++)
						{
							_symbols.Add(_mtApiClient.SymbolName(symbolIndex, false));
						}

					}
					return _symbols.ToArray() ?? new string[0];
				}

				catch (Exception exception)
				{
					OnLog?.Invoke(nameof(GetAllSymbols));
					OnLog?.Invoke(exception.ToString());
				}
			}
			return new string[0];
		}

		/// <summary>
		/// Wraps each open trade as non-historic; it throws when the client is null.
		/// </summary>
		public IMetatraderOrder[] GetAllOpenedOrders()
		{
			List<IMetatraderOrder> collection = new List<IMetatraderOrder>();

			foreach (var order in _mtApiClient.GetOrders(OrderSelectSource.MODE_TRADES))
			{
				collection.Add(new MetatraderOrder(order, false));
			}

			return collection.ToArray();
		}

		/// <summary>
		/// -1 for a null client or when the lookup throws.
		/// </summary>
		public double GetContractSize(string symbol)
		{
			try
			{
				var contractSize = _mtApiClient?.SymbolInfoDouble(symbol, EnumSymbolInfoDouble.SYMBOL_TRADE_CONTRACT_SIZE) ?? UnSuccesValue;
				return contractSize;
			}
			catch
			{
				return UnSuccesValue;
			}
		}
	}
}
