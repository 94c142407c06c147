/*
 * Wraps the program's calls to a remote server, one static method per endpoint. Each method sends
 * a request through a REST client and replaces a null reply with a failure entity, so every method
 * returns a non-null result. Most calls go through the shared App.RestClient. License and account
 * calls POST a LicenseModel, while health, constants and broker URL lookups use GET.
 * GetForexItemParsedAsync first reads the app and license ids from the credential store, then
 * combines them with the current settings into one message before posting it.
 */
#region

using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using WellaVo.Command;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using Newtonsoft.Json;
using RestClientBotty;
using RestClientBotty.RawResponse;
using TelegramWrapperV3;
#endregion

namespace WellaVo.Managers;

/// <summary>
/// Has no fields, so calls are independent and need no set order, but most of them dereference
/// App.RestClient and need it to be set first.
/// </summary>
public static class RequestServerManager
{
	public static async Task<InfoDataEntity<LicenseModel>> IsRegistered(LicenseModel license)
	{
		InfoDataEntity<LicenseModel> saveInfoEntity;
		// A null reply becomes a Fail entity carrying Resources.NODATA, so callers can read Result
		// without a null check.
		InfoDataEntity<LicenseModel> task = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<LicenseModel>>(Const.IS_REGISTER_V2, license);
		saveInfoEntity = task ?? new InfoDataEntity<LicenseModel>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<InfoDataEntity<RestClientBotty.Model.MyAccountModel>> GetMyAccount(LicenseModel license)
	{
		InfoDataEntity<RestClientBotty.Model.MyAccountModel> saveInfoEntity;
		// Unlike the other methods, this one does not use App.RestClient; it calls
		// RestClientBotty.RestClient.InitializeV2 on every invocation and sends the request
		// through the client it returns.
		RestClientBotty.RestClient restClient = RestClientBotty.RestClient.InitializeV2();
		InfoDataEntity<RestClientBotty.Model.MyAccountModel> task = await restClient.PostRequestAsync<LicenseModel, InfoDataEntity<RestClientBotty.Model.MyAccountModel>>(Const.GET_ACCOUNT_INFO, license);
		saveInfoEntity = task ?? new InfoDataEntity<RestClientBotty.Model.MyAccountModel>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<InfoDataEntity<decimal>> GetPairValue(LicenseModel license)
	{
		InfoDataEntity<decimal> saveInfoEntity;
		InfoDataEntity<decimal> task = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<decimal>>(Const.GET_PAIR_VALUE, license);
		saveInfoEntity = task ?? new InfoDataEntity<decimal>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<InfoDataEntity<LicenseModel>> RegisterLicense(LicenseModel license)
	{
		InfoDataEntity<LicenseModel> saveInfoEntity;
		InfoDataEntity<LicenseModel> task = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<LicenseModel>>(Const.REGISTER_LICENSE_V2, license);
		saveInfoEntity = task ?? new InfoDataEntity<LicenseModel>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<InfoDataEntity<string>> GetBrokerUrl(bool isMt4)
	{
		InfoDataEntity<string> saveInfoEntity;
		// true selects the MT4 broker URL endpoint and false the MT5 one; the default token means
		// the caller cannot cancel this request.
		InfoDataEntity<string> task = await App.RestClient.GetInfoDataRequestAsync<string>(isMt4 ? Const.GET_MT4_BROKER_URL : Const.GET_MT5_BROKER_URL, default(CancellationToken));
		saveInfoEntity = task ?? new InfoDataEntity<string>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<InfoDataEntity<bool>> GetHealth()
	{
		InfoDataEntity<bool> result;
		InfoDataEntity<bool> task = await App.RestClient.GetInfoDataRequestAsync<bool>(Const.HEALTHY, default(CancellationToken));
		// The fallback passes false as the data value, so a missing reply reads as not healthy
		// with Result.Fail and, unlike the license calls, no NODATA message.
		result = task ?? new InfoDataEntity<bool>(false, Result.Fail);
		return result;
	}

	public static async Task<InfoDataEntity<int>> GetConstCount()
	{
		InfoDataEntity<int> result;
		// The endpoint path is taken from Resources.GET_CONST_COUNT, while every other endpoint
		// here comes from Const.
		InfoDataEntity<int> task = await App.RestClient.GetInfoDataRequestAsync<int>(Resources.GET_CONST_COUNT, default(CancellationToken));
		result = task ?? new InfoDataEntity<int>(Result.Fail);
		return result;
	}

	public static async Task<InfoDataEntity<Dictionary<ConstType, List<string>>>> GetConstList()
	{
		InfoDataEntity<Dictionary<ConstType, List<string>>> task;
		// The reply maps each ConstType to its list of strings; a null reply gives a Fail entity
		// with no message.
		InfoDataEntity<Dictionary<ConstType, List<string>>> result = await App.RestClient.GetInfoDataRequestAsync<Dictionary<ConstType, List<string>>>(Const.GET_CONSTS_V6, default(CancellationToken));
		task = result ?? new InfoDataEntity<Dictionary<ConstType, List<string>>>(Result.Fail);
		return task;
	}

	public static async Task<InfoDataEntity<ForexItemModel>> GetForexItemParsedAsync(string message, TelegramChat chat)
	{
		InfoDataEntity<ForexItemModel> task3;
		// Both credentials must be found; if either lookup fails, no request is sent and the
		// method returns Result.UnregisteredBotty.
		if (CredentialManager.TryGetPassword(Const.APP_ID, out string appId) && CredentialManager.TryGetPassword(Const.LICENSE_ID, out string licenseId))
		{
			// A null chat gives the default NotFoundAction and an empty channel name. Options are
			// read at call time, so a settings change applies to the next parsed message.
			MessageModel messageModel = new MessageModel
			{
				Message = message,
				NotFoundAction = ((chat == null) ? default(NotFoundAction) : chat.IsNotFoundAction),
				License = new LicenseModel
				{
					AppID = appId,
					License = licenseId,
					LastUsageBroker = SettingsManager.Options.BrokerName
				},
				UseSmartPendingOrders = SettingsManager.Options.SmartPendingOrders,
				ChannelName = ((chat == null) ? string.Empty : chat.Name),
				AlwaysTakeLastTP = SettingsManager.Options.AlwaysTakeLastTP,
				ReplaceTP3ByLastTP = SettingsManager.Options.ReplaceTP3ByLast,
				IsSyntheticBroker = MetaTraderManager.IsSyntheticBroker,
				IsBotty = true
			};
			// Posts the assembled message to the PARSE_MESSAGE endpoint; a null reply becomes
			// Result.Fail with no message text.
			InfoDataEntity<ForexItemModel> task = await App.RestClient.PostRequestAsync<MessageModel, InfoDataEntity<ForexItemModel>>(Const.PARSE_MESSAGE, messageModel);
			task3 = task ?? new InfoDataEntity<ForexItemModel>(Result.Fail);
		}
		else
		{
			task3 = new InfoDataEntity<ForexItemModel>(Result.UnregisteredBotty);
		}
		return task3;
	}

	public static async Task<InfoDataEntity<ForexItemLotModel>> GetForexItemLotsAsync(ForexItemLotModel model)
	{
		InfoDataEntity<ForexItemLotModel> task;
		// The same model type is both sent and expected back, filled in with the lot values, from
		// GET_LOTS_V4.
		task = await App.RestClient.PostRequestAsync<ForexItemLotModel, InfoDataEntity<ForexItemLotModel>>(Const.GET_LOTS_V4, model) ?? new InfoDataEntity<ForexItemLotModel>(Result.Fail);
		return task;
	}

	public static async Task<InfoDataEntity<ImageItemModel>> TryGetTextFromImage(ImageItemModel image)
	{
		InfoDataEntity<ImageItemModel> task;
		// Sends the image model and expects the same model type back; a null reply yields a plain
		// Fail.
		task = await App.RestClient.PostRequestAsync<ImageItemModel, InfoDataEntity<ImageItemModel>>(Const.GET_TEXT_FROM_IMAGE, image) ?? new InfoDataEntity<ImageItemModel>(Result.Fail);
		return task;
	}

	public static RestClientBotty.SaveInfoEntity SendMessageToSupport(SupportMessageModel supportMessagModel)
	{
		// This method is synchronous: .Result blocks the calling thread until the post finishes,
		// and an exception thrown by the request surfaces wrapped in an AggregateException.
		RestClientBotty.SaveInfoEntity saveInfoEntity = App.RestClient.PostRequestAsync<SupportMessageModel>(Const.SEND_MESSAGE_TO_SUPPORT, supportMessagModel).Result;
		return saveInfoEntity ?? new RestClientBotty.SaveInfoEntity(Result.Fail, Resources.NODATA);
	}

	public static async Task<InfoDataEntity<EconomicCalendarModel[]>> GetEconomicCalendar(LicenseModel license)
	{
		InfoDataEntity<EconomicCalendarModel[]> result;
		InfoDataEntity<EconomicCalendarModel[]> task = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<EconomicCalendarModel[]>>(Const.GET_ECONOMIC_CALENDAR_V2, license);
		result = task ?? new InfoDataEntity<EconomicCalendarModel[]>(Result.Fail, Resources.NODATA);
		return result;
	}

	public static async Task<InfoDataEntity<PremiumLinks>> GetPremiumData(LicenseModel license)
	{
		InfoDataEntity<PremiumLinks> saveInfoEntity;
		InfoDataEntity<PremiumLinks> task = await App.RestClient.PostRequestAsync<LicenseModel, InfoDataEntity<PremiumLinks>>(Const.GET_PREMIUM_DATA_V2, license);
		saveInfoEntity = task ?? new InfoDataEntity<PremiumLinks>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<RestClientBotty.SaveInfoEntity> PostBottyPremiumRating(RatingPremium rating)
	{
		RestClientBotty.SaveInfoEntity saveInfoEntity;
		// Posts the rating and needs only a save status back, not a data payload; a null reply
		// becomes Fail with NODATA.
		RestClientBotty.SaveInfoEntity task = await App.RestClient.PostRequestAsync<RatingPremium>(Const.POST_BOTTY_PREMIUM_RATING, rating);
		saveInfoEntity = task ?? new InfoDataEntity<PremiumLinks>(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<RestClientBotty.SaveInfoEntity> UnregisterLicense(LicenseModel license)
	{
		RestClientBotty.SaveInfoEntity saveInfoEntity;
		// Takes the same input and uses the same fallback as ForceUnregisterLicense below; the two
		// differ only in the endpoint they post to.
		RestClientBotty.SaveInfoEntity task = await App.RestClient.PostRequestAsync<LicenseModel>(Const.UNREGISTER_LICENSE, license);
		saveInfoEntity = task ?? new RestClientBotty.SaveInfoEntity(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}

	public static async Task<RestClientBotty.SaveInfoEntity> ForceUnregisterLicense(LicenseModel license)
	{
		RestClientBotty.SaveInfoEntity saveInfoEntity;
		RestClientBotty.SaveInfoEntity task = await App.RestClient.PostRequestAsync<LicenseModel>(Const.FORCE_UNREGISTER_LICENSE, license);
		saveInfoEntity = task ?? new RestClientBotty.SaveInfoEntity(Result.Fail, Resources.NODATA);
		return saveInfoEntity;
	}
}
