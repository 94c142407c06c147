/*
 * Asks the server for the list of published updates, keeps those newer than the running entry
 * assembly's version, and hands back the newest through the out parameter, announcing it on
 * Telegram when that is enabled. Every failure path returns false with the out value left null.
 */
using WellaVo.Utils;
using RestClientBotty;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WellaVo.Managers
{
    public static class UpdateManager
    {
        public static bool IsUpdateAvailable(out BottyUpdateModel? bottyUpdateModel)
        {
            bottyUpdateModel = null;
            try
            {
                // Reading Result blocks the caller until the request finishes, and a failed task
                // surfaces here as an exception handled below.
                InfoDataEntity<List<BottyUpdateModel>>? result = App.RestClient.GetInfoDataRequestAsync<List<BottyUpdateModel>>(Const.GET_UPDATES).Result;
                if (result == null)
                    return false;
                if (result.Result == ResultCode.Ok)
                {
                    List<BottyUpdateModel> availableUpdates = [];
                    var botVersion = Assembly.GetEntryAssembly()?.GetName().Version;
                    foreach (BottyUpdateModel model in result.Data)
                    {
                        if (model.GetVersion().CompareTo(botVersion) > 0)
                        {
                            availableUpdates.Add(model);
                        }
                    }

                    // Ascending order makes Last the highest version; running 1.2 with 1.3 and 1.5
                    // offered returns 1.5.
                    availableUpdates = availableUpdates.OrderBy(x => x.GetVersion()).ToList();

                    if (availableUpdates.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        bottyUpdateModel = availableUpdates.Last();
                        if (PropManager.IsEnabledTelegram())
                        {
                            TelegramClientManager.SendCustomMessage(Bot.Resources.UIResources.lblNewUpdateAvailable);
                        }

                        return true;
                    }
                }
                // A non-Ok result code counts as no update.
                return false;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as no update.
                Logger.Log(ex);
                return false;
            }

        }
    }
}
