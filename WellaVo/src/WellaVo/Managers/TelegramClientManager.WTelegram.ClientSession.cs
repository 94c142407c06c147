using WellaVo.Interface;
using WellaVo.Logging;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.WPF;
using RestClientBotty;
using TL;
using WTelegram;
using Timer = System.Timers.Timer;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    private static void DebounceSaveSession()
    {
        if (cbk != null)
        {
            return;
        }

        cbk = new Timer(cbh.TotalMilliseconds)
        {
            AutoReset = false
        };
        // AutoReset is false, so each timer fires once. While cbk is non-null, further calls add
        // no timer.
        cbk.Elapsed += delegate
        {
            SaveSessionImmediately();
        };
        cbk.Start();
    }

    private static void SaveSessionImmediately()
    {
        try
        {
            Client? tgClient = TelegramClientApi;
            // Saving is skipped unless a signed-in user exists and the client is connected.
            if (tgClient == null || cbu || tgClient.User == null || tgClient.Disconnected)
            {
                return;
            }

            // The interval test runs first, so cbn is only claimed once cbh has passed. The
            // exchange lets just one save set it from 0 to 1.
            if (DateTime.UtcNow - cbl < cbh || Interlocked.Exchange(ref cbn, 1) != 0)
            {
                return;
            }

            // Stamped before the save starts, so calls made during the save are throttled too.
            cbl = DateTime.UtcNow;

            Task.Run(async delegate
            {
                await SaveSessionFileAsync(tgClient);
            });
        }
        catch
        {
        }
    }

    public static void InitForReconnect(string phoneNumber)
    {
        Logger.Log("Регистрация телеграм-клиента по новой с готовым phoneNumber'ом...");
        TelegramClientApi = new Client((string what) => what switch
        {
            "session_pathname" => SettingsManager.TelegramSessionPath,
            "phone_number" => phoneNumber,
            "verification_code" => (!cbs) ? PushNotificationController.WaitForCodeRestClient() : WaitForCode(),
            "password" => "<TELEGRAM_2FA_PASSWORD>",
            _ => null,
        })
        {
            MaxAutoReconnects = int.MaxValue,
            PingInterval = 600000
        };
    }

    public static void FirstInit()
    {
        Logger.Log("Регистрация телеграм-клиента с дефолтным phoneNumber'ом и вводом кода в окне программы...");
        TelegramClientApi = new Client((string what) => what switch
        {
            "session_pathname" => SettingsManager.TelegramSessionPath,
            "phone_number" => SettingsManager.PhoneNumber,
            "verification_code" => WaitForCode(),
            "password" => "<TELEGRAM_2FA_PASSWORD>",
            _ => null,
        })
        {
            MaxAutoReconnects = int.MaxValue,
            PingInterval = 600000
        };
    }

    public static Task Client_OnOther(IObject arg)
    {
        if (arg is ReactorError reactorError)
        {
            Logger.Log("Ошибка в телеге: (" + reactorError.Exception.Message);
            // Reconnection runs off this handler, so the handler returns at once.
            Task.Run(Reconnected);
        }

        return Task.CompletedTask;
    }

    private static bool ResetSession()
    {
        Logger.Log("Запрошен код для телеграм-аккаунта");
        cbr = null;
        cbs = false;
        cbt.Clear();
        // The client is disposed before its session file is deleted. A failed delete is only
        // logged, and the method still returns true.
        TelegramClientApi?.Dispose();
        cbv = 0;
        try
        {
            File.Delete(SettingsManager.TelegramSessionPath);
        }
        catch (Exception ex)
        {
            Logger.Log(ex.Message);
        }

        return true;
    }
}
