/*
 * Answers symbol questions from shared settings: whether a trade direction is allowed for a pair,
 * whether a symbol counts as forex, and which currency code the wallet uses. It also holds a
 * public lookup table of symbol names. IsActionTypeEnabled and GetSymbolWallet read
 * SettingsManager.Options on every call, so they follow whatever options are currently loaded.
 * Apart from that dictionary, this part of the class keeps no state.
 */
using System.Collections.Generic;
using System.Linq;
using WellaVo.Managers;
using WellaVo.Settings;
using RestClientBotty;

namespace WellaVo.Model
{
	public static partial class SymbolsManager
	{
		/// <summary>
		/// Allows every action when no configured model matches the pair or when the model does not
		/// restrict action types; otherwise only the configured direction passes.
		/// </summary>
		public static bool IsActionTypeEnabled(string pair, ActionType actionType)
		{
			// This is a case-sensitive substring test, and the first match in list order wins. For
			// example, the pair "EURUSD" matches a model whose Symbol is "EURUSDm".
			PairModel pairModel = SettingsManager.Options.PairModelList.FirstOrDefault((PairModel a) => a.Symbol.Contains(pair));
			bool result;
			if (pairModel == null)
			{
				result = true;
			}
			else if (pairModel.AllowUniqueActionType == false)
			{
				result = true;
			}
			else
			{
				// The allowed value 1 permits only buy actions and 0 permits only non-buy actions.
				// For example, a buy with ActionTypeAllowed 0 returns false, and any other allowed
				// value rejects both directions.
				bool flag = MetaTraderManager.IsBuyAction(actionType);
				result = (flag && (int)pairModel.ActionTypeAllowed == 1) || (!flag && (int)pairModel.ActionTypeAllowed == 0);
			}
			return result;
		}

		/// <summary>
		/// A symbol counts as forex exactly when IsSymbolWhoNeedAlias reports false.
		/// </summary>
		public static bool IsForex(string symbol)
		{
			bool result = (IsSymbolWhoNeedAlias(symbol) == false);
			return result;
		}

		public static string GetSymbolWallet()
		{
			string result = "";
			AccountCurrency currency = SettingsManager.Options.AccountCurrency;
			switch (currency)
			{
			// CAD falls through to the USD wallet, as does any currency not listed here.
			case AccountCurrency.USD:
			case AccountCurrency.CAD:
				result = "USD";
				break;
			case AccountCurrency.EUR:
				result = "EUR";
				break;
			case AccountCurrency.GBP:
				result = "GBP";
				break;
			case AccountCurrency.CHF:
				result = "CHF";
				break;
			default:
				result = "USD";
				break;
			}
			return result;
		}

		/// <summary>
		/// Each value is its key with a lowercase "m" appended. Lookups use the default
		/// case-sensitive comparer, so "gold" does not find "GOLD". The field is public and mutable
		/// and is shared by all callers.
		/// </summary>
		public static Dictionary<string, string> SymbolDictionary = new Dictionary<string, string>
		{
			["SP500"] = "SP500m",
			["CYB30"] = "CYB30m",
			["STOXX600"] = "STOXX600m",
			["JPN225jyp"] = "JPN225jypm",
			["NIFTY50"] = "NIFTY50m",
			["NetfliX"] = "NetfliXm",
			["GOLD"] = "GOLDm",
			["SILVER"] = "SILVERm",
			["PALLADIUM"] = "PALLADIUMm",
			["PLATINUM"] = "PLATINUMm",
			["PLATINIUM"] = "PLATINIUMm",
			["COPPER_us"] = "COPPER_usm",
			["COPPER_U5"] = "COPPER_U5m",
			["XPDUSD"] = "XPDUSDm",
			["XPTUSD"] = "XPTUSDm",
			["XPTRUB"] = "XPTRUBm",
			["AAPLaus"] = "AAPLausm",
			["AMDaus"] = "AMDausm",
			["AMZNaus"] = "AMZNausm",
			["BAaus"] = "BAausm",
			["BIDUaus"] = "BIDUausm",
			["BKNGaus"] = "BKNGausm",
			["BYNDaus"] = "BYNDausm",
			["DAaus"] = "DAausm",
			["ENPHaus"] = "ENPHausm",
			["EVERaus"] = "EVERausm",
			["FBaus"] = "FBausm",
			["FDXaus"] = "FDXausm",
			["FL_aus"] = "FL_ausm",
			["GMEaus"] = "GMEausm",
			["GOOGLaus"] = "GOOGLausm",
			["INTCaus"] = "INTCausm",
			["ISRGaus"] = "ISRGausm",
			["MAaus"] = "MAausm",
			["MDYaus"] = "MDYausm",
			["MSFTaus"] = "MSFTausm",
			["NKE_aus"] = "NKE_ausm",
			["NVDAaus"] = "NVDAausm",
			["PYPLaus"] = "PYPLausm",
			["QQQaus"] = "QQQausm",
			["ROKUaus"] = "ROKUausm",
			["TSLAaus"] = "TSLAausm",
			["TSMus"] = "TSMusm",
			["SMSNus"] = "SMSNusm",
			["SPYaus"] = "SPYausm",
			["SPCEaus"] = "SPCEausm",
			["TAaus"] = "TAausm",
			["UBERaus"] = "UBERausm",
			["VaS"] = "VaSm",
			["VISAus"] = "VISAusm",
			["VOWaus"] = "VOWausm",
			["ZM_aus"] = "ZM_ausm",
			["AAPL.US"] = "AAPL.USm",
			["AMD.US"] = "AMD.USm",
			["AMZN.US"] = "AMZN.USm",
			["BABA.US"] = "BABA.USm",
			["BAC.US"] = "BAC.USm",
			["BIDU.US"] = "BIDU.USm",
			["BKNG.US"] = "BKNG.USm",
			["BYND.US"] = "BYND.USm",
			["DIS.US"] = "DIS.USm",
			["ENPH.US"] = "ENPH.USm",
			["EVER.US"] = "EVER.USm",
			["F.US"] = "F.USm",
			["FB.US"] = "FB.USm",
			["FDX.US"] = "FDX.USm",
			["FL.US"] = "FL.USm",
			["GME.US"] = "GME.USm",
			["GOOGL.US"] = "GOOGL.USm",
			["HD.US"] = "HD.USm",
			["INTC.US"] = "INTC.USm",
			["ISRG.US"] = "ISRG.USm",
			["JNJ.US"] = "JNJ.USm",
			["JPM.US"] = "JPM.USm",
			["MA.US"] = "MA.USm",
			["MCD.US"] = "MCD.USm",
			["MDY.US"] = "MDY.USm",
			["MSFT.US"] = "MSFT.USm",
			["NKE.US"] = "NKE.USm",
			["NVDA.US"] = "NVDA.USm",
			["PFE.US"] = "PFE.USm",
			["PYPL.US"] = "PYPL.USm",
			["QQQ.US"] = "QQQ.USm",
			["ROKU.US"] = "ROKU.USm",
			["TSLA.US"] = "TSLA.USm",
			["TSM.US"] = "TSM.USm",
			["SMSN.US"] = "SMSN.USm",
			["SPY.US"] = "SPY.USm",
			["SPCE.US"] = "SPCE.USm",
			["TA.US"] = "TA.USm",
			["UBER.US"] = "UBER.USm",
			["V.US"] = "V.USm",
			["VIS.US"] = "VIS.USm",
			["VZ.US"] = "VZ.USm",
			["WMT.US"] = "WMT.USm",
			["XOM.US"] = "XOM.USm",
			["VOW.US"] = "VOW.USm",
			["ZM.US"] = "ZM.USm"
		};
	}
}
