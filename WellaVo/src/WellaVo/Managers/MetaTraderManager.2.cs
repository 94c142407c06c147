/*
 * Wraps the MetatraderApi connection and trading calls for the rest of the application. The
 * connection is started from saved settings and a stored password, and IsAccountReady decides
 * whether those settings are complete. Callers send terminal work through Execute, which runs each
 * delegate on a background task under one shared lock. Execute turns any exception into a failed
 * TResult with a localized message, logs it and, if asked, sends it to the chat bot. Extension
 * methods map and classify ActionType values, OrderSend cleans the comment before placing an
 * order, and UpdateQuotes subscribes to each configured broker alias.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Bot.Resources;
using WellaVo.Ex;
using WellaVo.Helpers;
using WellaVo.Model;
using WellaVo.Services;
using WellaVo.Settings;
using WellaVo.Utils;
using MetatraderApi.Model;
using MtApi;
using RestClientBotty;
using MetatraderApi;
using ActionType = RestClientBotty.ActionType;

namespace WellaVo.Managers;

/// <summary>
/// Класс для работы с МТ
/// </summary>
public static class MetaTraderManager
{
    /// <summary>
    /// Переключатель логирования
    /// </summary>
    public static bool Log = false;

    /// <summary>
    /// Проверка, является ли брокер синтетическим
    /// </summary>
    public static bool IsSyntheticBroker => SettingsManager.Options?.BrokerName?.ToLower().Contains("finam") == true;

    /// <summary>
    /// Shared by every task that Execute starts, so at most one delegate passed to Execute runs at
    /// a time; OrderSend called directly does not take this lock.
    /// </summary>
    private static readonly object _lock = new();

    /// <summary>
    /// Преобразует тип <see cref="ActionType"/> в тип <see cref="MetatraderApi.ACTION_TYPE"/>.
    /// </summary>
    /// <param name="actionType">Тип действия для преобразования.</param>
    /// <returns>Тип действия <see cref="MetatraderApi.ACTION_TYPE"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Когда получен неизвестный тип действия.</exception>
    public static MetatraderApi.ACTION_TYPE ActionTypeToACTION_TYPE(this ActionType actionType)
    {
        // Only these six values map; any other ActionType throws ArgumentOutOfRangeException
        // instead of falling back to a default code.
        switch (actionType)
        {
            case ActionType.Sell:
                return MetatraderApi.ACTION_TYPE.OP_SELL;
            case ActionType.Buy:
                return MetatraderApi.ACTION_TYPE.OP_BUY;
            case ActionType.SellLimit:
                return MetatraderApi.ACTION_TYPE.OP_SELLLIMIT;
            case ActionType.BuyLimit:
                return MetatraderApi.ACTION_TYPE.OP_BUYLIMIT;
            case ActionType.BuyStop:
                return MetatraderApi.ACTION_TYPE.OP_BUYSTOP;
            case ActionType.SellStop:
                return MetatraderApi.ACTION_TYPE.OP_SELLSTOP;
            default:
                throw new ArgumentOutOfRangeException(nameof(actionType), actionType, null);
        }
    }

    /// <summary>
    /// Подключение к Метатрейдеру, если аккаунт готов
    /// </summary>
    public static void ConnectMetatraderIfReady()
    {
        string error = null;

        // The full connect runs only when all four settings checked by IsAccountReady are present,
        // the password can be read here for the call, and UpgradeMetatraderDone is still false.
        // Once ReconnectMetatraderUpgrade sets that flag, this branch is skipped.
        if (IsAccountReady() && CredentialManager.TryGetPassword(Const.METATRADER_PASS, out string pass) && !SettingsManager.Options.UpgradeMetatraderDone)
        {
            MetatraderApi.MetaTraderManager.BeginConnect(
                SettingsManager.Options.MetatraderServer,
                SettingsManager.Options.MetatraderUser,
                pass,
                ref error,
                SettingsManager.Options.MetatraderPort);
        }
        else if (SettingsManager.Options.IsMetatraderLegacy && SettingsManager.Options.MetatraderPort != 443)
        {
            // Reached when the first branch fails and the legacy flag is set with a port other
            // than 443; it connects with an empty server, user 0 and an empty password, passing
            // only the configured port.
            MetatraderApi.MetaTraderManager.BeginConnect(string.Empty, 0, string.Empty, ref error, SettingsManager.Options.MetatraderPort);
        }
    }

    /// <summary>
    /// Выполнить действие функцию в Метатрейдере
    /// </summary>
    /// <param name="func">Действие</param>
    /// <param name="sendMessageIfError">Отправлять сообщение в чат-бот, если произошла ошибка?</param>
    /// <returns>Результат операции</returns>
    public static Task<TResult<TMetatraderResult>> Execute<TMetatraderResult>(Func<TMetatraderResult> func, bool sendMessageIfError = true)
    {
        // StartNew schedules the task at once, so the delegate runs even if the caller never
        // awaits the returned task.
        var task = Task.Factory.StartNew(() =>
        {
            // Serializes the delegates: a second caller's task blocks its pool thread here until
            // the first delegate finishes.
            lock (_lock)
            {
                string error = string.Empty;
                // Stays default on every failure path, so a failed TResult carries
                // default(TMetatraderResult), for example 0 for a numeric result or null for a
                // reference type.
                TMetatraderResult result = default;

                try
                {
                    result = func();
                    return TResult<TMetatraderResult>.FromResult(result, true);
                }
                catch (MtConnectionException ex)
                {
                    // Connection failures are logged and returned as a failure rather than
                    // rethrown, so the awaiting caller must check the TResult success flag.
                    Logger.Log(ex);
                    error = $"{UIResources.lblMetaTraderError}: {ex.Message}";

                    if (sendMessageIfError)
                    {
                        TelegramClientManager.SendCustomMessage(error);
                    }

                    return TResult<TMetatraderResult>.FromResult(result, false, error);
                }
                catch (MtExecutionException execEx)
                {
                    // OperationNotAllowed sends nothing and leaves error empty, yet it is still
                    // logged and returned as a failed result with an empty message.
                    if (execEx.ErrorCode != MtErrorCode.OperationNotAllowed)
                    {
                        if (execEx.ErrorCode == MtErrorCode.InvalidVolume)
                        {
                            error = $"{UIResources.lblMetaTraderError}: {$"{execEx.Message}. {UIResources.msgVolumeIncorrect}"}";
                        }
                        else if (execEx.ErrorCode == MtErrorCode.CommonError)
                        {
                            error = $"{UIResources.lblMetaTraderError}: {$"{execEx.Message}. {UIResources.msgCommonError}"}";
                        }
                        else if (execEx.ErrorCode == MtErrorCode.TradeDisabled)
                        {
                            error = $"{UIResources.lblMetaTraderError}: {execEx.Message}. {UIResources.msgTradeDisabled}";
                        }
                        else if (execEx.ErrorCode == MtErrorCode.NoConnection)
                        {
                            // A lost connection gets only the label, without the exception text.
                            error = $"{UIResources.lblMetaTraderError}.";
                        }
                        else
                        {
                            error = $"{UIResources.lblMetaTraderError}: {$"{execEx.Message}.({execEx.ErrorCode}"}";
                        }

                        if (sendMessageIfError)
                        {
                            TelegramClientManager.SendCustomMessage(error);
                        }
                    }

                    Logger.Log(execEx);
                    Logger.Log(error);
                    return TResult<TMetatraderResult>.FromResult(result, false, error);
                }
                catch (MtApi5.ExecutionException execEx)
                {
                    // Exceptions from the MtApi5 side get the message and error code with no
                    // per-code hint.
                    error = $"{UIResources.lblMetaTraderError}: {execEx.Message}.({execEx.ErrorCode}";

                    if (sendMessageIfError)
                    {
                        TelegramClientManager.SendCustomMessage(error);
                    }

                    Logger.Log(execEx);
                    return TResult<TMetatraderResult>.FromResult(result, false, error);
                }
                catch (Exception exception)
                {
                    error = $"{UIResources.lblMetaTraderError}: {exception.Message}";

                    // Before matching, the message is lowercased and stripped of CRLF and double
                    // spaces, so the phrase still matches when the terminal breaks it across
                    // lines. A match appends the volume hint.
                    if (exception.Message.ToLower().Replace("\r\n", string.Empty).Replace("  ", string.Empty).Contains("АРГУМЕНТЫ НЕКОРРЕКТНЫ".ToLower()))
                    {
                        error = $"{UIResources.lblMetaTraderError}: {exception.Message}. {UIResources.msgVolumeIncorrect}";
                    }

                    // Runs after the previous test, so if both phrases occur, the trade-disabled
                    // hint replaces the volume hint. This test removes CRLF but not double spaces.
                    if (exception.Message.ToLower().Replace("\r\n", string.Empty).Contains("НЕЛЬЗЯ".ToLower()))
                    {
                        error = $"{UIResources.lblMetaTraderError}: {exception.Message}. {UIResources.msgTradeDisabled}";
                    }

                    if (sendMessageIfError)
                    {
                        TelegramClientManager.SendCustomMessage(error);
                    }

                    Logger.Log(exception);
                    return TResult<TMetatraderResult>.FromResult(result, false, error);
                }
            }
        });

        return task;
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    public static void Initialize()
    {
        // Forwards MetatraderApi log events into Logger; each call adds another handler, so a
        // second call would log every message twice.
        MetatraderApi.MetaTraderManager.OnLog += message => Logger.Log(message);
    }

    /// <summary>
    /// Аккаунт готов для подключения?
    /// </summary>
    public static bool IsAccountReady()
    {
        // The bool result is ignored. Readiness rests on the out value being non-empty, plus a
        // non-zero user and port and a non-empty server.
        CredentialManager.TryGetPassword(Const.METATRADER_PASS, out var metaTraderPass);
        return !string.IsNullOrEmpty(metaTraderPass)
               && SettingsManager.Options.MetatraderUser != 0
               && !string.IsNullOrEmpty(SettingsManager.Options.MetatraderServer)
               && SettingsManager.Options.MetatraderPort != 0;
    }

    /// <summary>
    /// Buy, BuyLimit and BuyStop count as buy; every other value counts as not buy.
    /// </summary>
    public static bool IsBuyAction(this ActionType actionType) =>
        actionType is
            ActionType.Buy or
            ActionType.BuyLimit or
            ActionType.BuyStop;

    /// <summary>
    /// Чекает, является ли действие ордером
    /// </summary>
    public static bool IsOderAction(this ActionType actionType) =>
        actionType == ActionType.SellLimit ||
        actionType == ActionType.BuyLimit ||
        actionType == ActionType.BuyStop ||
        actionType == ActionType.SellStop;

    /// <summary>
    /// Переводит действие в строку
    /// </summary>
    public static string Localize(this ACTION_TYPE actionType)
    {
        // Reverse of ActionTypeToACTION_TYPE: each of the six terminal codes maps to its localized
        // UI label, and any other value throws.
        switch (actionType)
        {
            case ACTION_TYPE.OP_BUY:
                return UIResources.lblActionBuy;
            case ACTION_TYPE.OP_SELL:
                return UIResources.lblActionSell;
            case ACTION_TYPE.OP_SELLLIMIT:
                return UIResources.lblActionSellLimit;
            case ACTION_TYPE.OP_BUYLIMIT:
                return UIResources.lblActionBuyLimit;
            case ACTION_TYPE.OP_BUYSTOP:
                return UIResources.lblActionBuyStop;
            case ACTION_TYPE.OP_SELLSTOP:
                return UIResources.lblActionSellStop;
            default:
                throw new ArgumentOutOfRangeException(nameof(actionType), actionType, null);
        }
    }

    /// <summary>
    /// Отправка (открытия) ордера
    /// </summary>
    /// <returns>Id ордера</returns>
    public static long OrderSend(string itemSymbol, ActionType tradeOperation, double itemLots, double itemSymbolValue, double itemStopLoss, double itemTp1, string comment, DateTime expiration)
    {
        try
        {
            // With NotInsertComment set, the order is sent with an empty comment and the passed
            // text is dropped.
            if (SettingsManager.Options.NotInsertComment)
            {
                comment = string.Empty;
            }
            else
            {
                // The ASCII round trip replaces each non-ASCII character with '?', and the regex
                // then removes any remaining runs outside the range 0–127.
                comment = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(comment));
                var regex = new System.Text.RegularExpressions.Regex(@"[^\u0000-\u007F]+");
                comment = regex.Replace(comment, "");
                // Comments longer than 98 characters are cut, for example a 120-character comment
                // keeps only characters 0 through 97.
                var isLongString = comment.Length > 98;
                if (isLongString)
                {
                    comment = comment[..98];
                }
            }

            // Slippage comes from settings, not from the caller. The action type goes through
            // ActionTypeToACTION_TYPE, which throws for unmapped values.
            var res = MetatraderApi.MetaTraderManager.OrderSend(itemSymbol, tradeOperation.ActionTypeToACTION_TYPE(), itemLots, itemSymbolValue, itemStopLoss, itemTp1, comment, expiration, SettingsManager.Options.Slippage);

            return res;
        }
        catch (Exception ex)
        {
            // When the lowercased message, with CRLF removed, contains this fixed text, the
            // failure is returned as -1 instead of an exception, so callers must treat -1 as no
            // order. Any other exception, including one from the action-type mapping, is rethrown
            // with its stack trace kept.
            if (ex.Message.ToLower().Replace("\r\n", string.Empty).Contains("РРЅРґРµРєСЃ".ToLower()))
            {
                return -1;
            }

            throw;
        }
    }

    /// <summary>
    /// Создать действие - переподключиться
    /// </summary>
    public static void ReconnectMetatraderUpgrade() => Task.Run(() =>
    {
        // Runs on a background task and returns at once. Setting the flag makes later
        // ConnectMetatraderIfReady calls skip the full connect branch.
        SettingsManager.Options.UpgradeMetatraderDone = true;
        Logger.Log("User!");
        Logger.Log("User started updating/reinstalling Metatrader if needed...");
    });

    /// <summary>
    /// Обновляет внутреннюю БД котировок и цен инструментов (допустимый объем финансовых инструментов)
    /// </summary>
    public static void UpdateQuotes()
    {
        // Nothing is requested while disconnected or in legacy mode.
        if (!MetatraderApi.MetaTraderManager.IsConnected || SettingsManager.Options.IsMetatraderLegacy)
        {
            return;
        }

        var brokerPairAliasList = SettingsManager.Options.BrokerPairAliasList;
        for (int i = 0; i < brokerPairAliasList.Length; i++)
        {
            var d = brokerPairAliasList[i];
            // Entries with a null or empty alias are skipped.
            var emptyAlias = string.IsNullOrEmpty(d.Alias);
            if (emptyAlias)
            {
                continue;
            }

            // Each alias is requested as a buy price with symbol subscription on and select off;
            // the returned value is not used here.
            MetatraderApi.MetaTraderManager.GetSymbolValue(
                d.Alias,
                ACTION_TYPE.OP_BUY,
                subscribeToAnSymbol: true,
                select: false);
        }
    }
}
