/*
 * Connects the Telegram client with retries and backoff, logs the user in and attaches update
 * handlers, then catches up on missed updates. ConnectTelegramClient lets only one run proceed at
 * a time through the IsConnecting flag guarded by Locker. On each attempt it disposes the old
 * client, waits, and calls ConfigureCloudAsync. TelegramUpdateBaleValues reports the outcome.
 * SubscribeToUpdatesAsync reads and advances the shared pts/date/qts counters.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using WellaVo.Settings;
using TL;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    public static async Task ConnectTelegramClient(string reason)
    {
        // The check and the set share one lock, so a concurrent caller returns at once instead of
        // waiting for the running connection.
        lock (Locker)
        {
            if (IsConnecting)
            {
                Logger.Log("[TG] Уже идет подключение, новый запрос отменен.");
                return;
            }

            IsConnecting = true;
        }

        try
        {
            Logger.Log($"[TG] Подключение Telegram, причина: {reason}");

            var stopwatch = Stopwatch.StartNew();
            var attempt = 0;

            while (true)
            {
                Logger.Log("[TG] Закрываем старый клиент...");
                // Every attempt, including the first, starts by disposing and clearing whatever
                // client exists.
                TelegramClientApi?.Dispose();
                TelegramClientApi = null;

                // The wait grows per attempt and caps at 10 s. For example, attempt 2 waits 7000
                // ms plus 0–999 ms of jitter, so 7000–7999 ms in total.
                var delayMs = attempt switch
                {
                    0 => 1000,
                    1 => 3000,
                    2 => 7000,
                    _ => 10000
                };
                var jitterMs = System.Random.Shared.Next(0, 1000);
                var totalDelayMs = delayMs + jitterMs;

                await Task.Delay(totalDelayMs);

                // If the session file is missing, the method exits without invoking
                // TelegramUpdateBaleValues.
                if (!File.Exists(SettingsManager.TelegramSessionPath))
                {
                    Logger.Log("[TG] Файл сессии отсутствует, подключение отменено.");
                    return;
                }

                try
                {
                    await ConfigureCloudAsync();

                    Logger.Log(
                        $"[TG] Telegram-клиент подключен, попытка {attempt + 1}, время подключения {(int)stopwatch.Elapsed.TotalSeconds} с.");
                    TelegramUpdateBaleValues?.Invoke(true);
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Log($"[TG] Ошибка подключения Telegram клиента (попытка {attempt + 1}): {ex.Message}");

                    // A 406 code on the exception or its inner exception stops retrying, clears
                    // and saves TelegramSetup, and reports false. Any other error falls through to
                    // the next attempt, with no attempt limit.
                    if ((ex is RpcException rpc && rpc.Code == 406) ||
                        (ex.InnerException is RpcException innerRpc && innerRpc.Code == 406))
                    {
                        Logger.Log("[TG] NETWORK_MIGRATE_X ERROR 406");
                        SettingsManager.Options.TelegramSetup = false;
                        SettingsManager.SaveSettings();
                        TelegramUpdateBaleValues?.Invoke(false);
                        return;
                    }
                }

                attempt++;
            }
        }
        finally
        {
            // The reset sits in finally, so a later call can connect after any kind of exit,
            // including returns and exceptions.
            lock (Locker)
                IsConnecting = false;
        }
    }

    public static async Task<string> TelegramClinet()
    {
        // Stays empty when login succeeds. On failure it gets text that starts with blank lines.
        string msg = string.Empty;

        var user = await TelegramClientApi.LoginUserIfNeeded(null, false);

        #region Bug-TelegramClient-Response-Loop

        if (user != null)
        {
            Phone = TelegramClientApi.User.phone;
            // Подписываемся на события (идемпотентно)
            TelegramClientApi.OnUpdates -= OnUpdatesHandler;
            TelegramClientApi.OnUpdates += OnUpdatesHandler;
            TelegramClientApi.OnOther -= Client_OnOther;
            TelegramClientApi.OnOther += Client_OnOther;

            SubscribeToTelegramMessages();
            TelegramUpdateBaleValues?.Invoke(true);
        }
        else
        {
            msg += "\n\nTelegram: Не удалось подключиться.";
        }

        #endregion

        return msg;
    }

    public static async Task SubscribeToUpdatesAsync()
    {
        Logger.Log("[TG] SubscribeToUpdatesAsync: запуск подписки на обновления");

        while (true)
        {
            try
            {
                if (!IsConnected)
                {
                    Logger.Log("[TG] SubscribeToUpdatesAsync: Клиент не инициализирован");
                    // Polls every 5 s until connected, with no limit.
                    await Task.Delay(5000);
                    continue;
                }

                var state = await TelegramClientApi.Updates_GetState();
                // A pts of zero means no baseline yet, so the server's current state is adopted.
                if (pts == 0)
                {
                    pts = state.pts;
                    date = state.date;
                    qts = state.qts;
                }

                // If any counter differs, up to 50 pts of difference are fetched. A non-empty
                // result advances the counters and loops to compare again. A matching state or an
                // empty difference ends the method.
                if (state.pts != pts || state.date != date || state.qts != qts)
                {
                    var diff = await TelegramClientApi.Updates_GetDifference(
                        pts: pts,
                        date: date,
                        qts: qts,
                        pts_limit: 50);

                    if (diff is not Updates_DifferenceEmpty)
                    {
                        pts = diff.State.pts;
                        date = diff.State.date;
                        qts = diff.State.qts;
                        continue;
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                Logger.Log($"[TG] Ошибка SubscribeToUpdatesAsync: {ex.Message}");
                // Errors are logged and retried after 1 s, indefinitely.
                await Task.Delay(1000);
            }

            Logger.Log("[TG] SubscribeToUpdatesAsync: повторная попытка");
        }
    }
}
