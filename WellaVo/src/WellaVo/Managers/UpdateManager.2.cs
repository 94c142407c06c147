/*
 * Fetches published updates from the REST service, keeps those newer than the running entry
 * assembly, and returns the newest through the out value after notifying the Telegram chat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using WellaVo.Utils;
using Bot.Resources;
using RestClientBotty;

namespace WellaVo.Managers
{
	public static class UpdateManager
	{
		public static bool IsUpdateAvailable(out TelverexUpdateModel bottyUpdateModel)
		{
			// Set first so every false return, including the catch, leaves the out value null.
			bottyUpdateModel = null;
			try
			{
				InfoDataEntity<List<TelverexUpdateModel>> infoDataEntity = App.RestClient.GetInfoDataRequestAsync<List<TelverexUpdateModel>>(Const.GET_UPDATES, default(CancellationToken)).Result;
				if (infoDataEntity == null)
				{
					return false;
				}

				// Only an Ok result is trusted; any other result means no update.
				if (infoDataEntity.Result != Result.Ok)
				{
					return false;
				}

				List<TelverexUpdateModel> list = new List<TelverexUpdateModel>();
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				// Without an entry assembly this is null, and Version.CompareTo(null) is positive,
				// so every entry counts as newer.
				Version version = (entryAssembly != null) ? entryAssembly.GetName().Version : null;

				foreach (TelverexUpdateModel telverexUpdateModel in infoDataEntity.Data)
				{
					Version version2 = telverexUpdateModel.GetVersion();
					// With 1.2.4 running, an entry of 1.3.0 compares positive and is kept; an
					// equal version gives 0 and is skipped.
					int num = version2.CompareTo(version);
					bool flag = num > 0;
					if (flag)
					{
						list.Add(telverexUpdateModel);
					}
				}

				// Ascending order makes Last the highest version.
				list = list.OrderBy((TelverexUpdateModel x) => x.GetVersion()).ToList<TelverexUpdateModel>();
				if (list.Count == 0)
				{
					return false;
				}

				bottyUpdateModel = list.Last<TelverexUpdateModel>();
				TelegramClientManager.SendCustomMessage(UIResources.lblNewUpdateAvailable);
				return true;
			}
			catch (Exception exception)
			{
				Logger.Log(exception);
				return false;
			}
		}
	}
}
