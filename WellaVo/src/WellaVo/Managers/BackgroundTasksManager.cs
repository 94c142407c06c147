/*
 * Runs the app's recurring background work on System.Timers timers. Some ticks call MetaTrader or
 * Telegram code directly; others only raise static events that subscribers attach through custom
 * add/remove accessors. Initalize builds and starts the update-check, balance and trade-time
 * timers, creates SmartBotTimer without starting it, then calls StartTimers for the catch-up,
 * keep-connected and quote timers. Each Telegram catch-up path stores its running task in a
 * TelegramClientManager property and skips ticks while that property is non-null.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Timers;
using WellaVo.Helper;
using WellaVo.Settings;
using WellaVo.ViewModel;
using TL;

namespace WellaVo.Managers;

public static class BackgroundTasksManager
{
    private static Timer? _catchUpTradeMessagesTimer;
    private static Timer? _catchUpTimer;
    private static Action? _onKeepMetatraderConnectedElapsed;
    private static Timer? _keepMetatraderConnectedTimer;
    private static Timer? _getQuoteTimer;
    private static Timer? _newUpdatesTimer;
    private static Timer? _accountBalanceUpdateTimer;
    private static Timer? _tradeTimeTimer;
    /// <summary>
    /// Backing delegates for the public events below. Because these timers have no
    /// SynchronizingObject, handlers run on a thread-pool thread.
    /// </summary>
    private static Action? checkNewUpdateElapsed;
    private static Action? onSmartBotElapsed;
    private static Action? onUpdateAccountBalance;

    public static event Action? OnKeepMetatraderConnectedElapsed
    {
        add => _onKeepMetatraderConnectedElapsed += value;
        remove => _onKeepMetatraderConnectedElapsed -= value;
    }


    public static event Action? OnCheckNewUpdate
    {
        add => checkNewUpdateElapsed += value;
        remove => checkNewUpdateElapsed -= value;
    }

    public static event Action? OnSmartBotElapsed
    {
        add => onSmartBotElapsed += value;
        remove => onSmartBotElapsed -= value;
    }

    public static event Action? OnUpdateAccountBalance
    {
        add => onUpdateAccountBalance += value;
        remove => onUpdateAccountBalance -= value;
    }

    /// <summary>
    /// Initalize creates and wires this timer but never starts it, so OnSmartBotElapsed fires only
    /// after a caller calls Start.
    /// </summary>
    public static Timer? SmartBotTimer { get; private set; }

    private static void StartTimers()
    {
        // 60_000 ms is one minute, and AutoReset makes it repeat until stopped.
        _catchUpTradeMessagesTimer = new(60_000) { AutoReset = true };
        _catchUpTradeMessagesTimer.Elapsed += CatchUpTradeMessagesTimerOnElapsed;
        _catchUpTradeMessagesTimer.Start();

        _catchUpTimer = new(60_000) { AutoReset = true };
        _catchUpTimer.Elapsed += CatchUpTimerOnElapsed;
        _catchUpTimer.Start();

        // Fires every 30 seconds.
        _keepMetatraderConnectedTimer = new(1_000 * 30) { AutoReset = true };
        _keepMetatraderConnectedTimer.Elapsed += KeepMetatraderConnectedOnElapsed;
        _keepMetatraderConnectedTimer.Start();

        // Fires every 5 minutes.
        _getQuoteTimer = new(1_000 * 60 * 5) { AutoReset = true };
        _getQuoteTimer.Elapsed += GetQuoteTimerOnElapsed;
        _getQuoteTimer.Start();
    }

    public static void Initalize()
    {
        // Fires every 30 minutes.
        _newUpdatesTimer = new(1_000 * 60 * 30) { AutoReset = true };
        _newUpdatesTimer.Elapsed += CheckNewUpdate;
        _newUpdatesTimer.Start();

        // Fires every 20 minutes.
        _accountBalanceUpdateTimer = new(1_000 * 60 * 20) { AutoReset = true };
        _accountBalanceUpdateTimer.Elapsed += AccountBalanceUpdateTimerOnElapsed;
        _accountBalanceUpdateTimer.Start();

        SmartBotTimer = new(1_000 * 60) { AutoReset = true };
        SmartBotTimer.Elapsed += SmartBotTimerOnElapsed;

        // The interval is read from MetaTraderFunctions.SmartBotWaitNotSend once, when the timer
        // is built.
        _tradeTimeTimer = new(MetaTraderFunctions.SmartBotWaitNotSend) { AutoReset = true };
        _tradeTimeTimer.Elapsed += TimerTradeTimeOnElapsed;
        _tradeTimeTimer.Start();

        StartTimers();
    }

    /// <summary>
    /// Declared async void so it fits new Task(Action). That Task completes at the first await, so
    /// the finally block, not the Task's status, is what releases the OpenChannelTask guard.
    /// </summary>
    private static async void CatchUpTradeMessages()
    {
        try
        {
            // An early return still runs the finally block and clears the guard.
            if (!TelegramClientManager.IsConnected)
                return;

            // A failure on one chat is caught per chat, so the loop goes on to the next chat
            // unless the error is an RPC 400.
            foreach (var open in SettingsManager.Options.ForwardChats)
                try
                {
                    await TelegramClientManager.OpenChannel(open.ChatID);
                }
                catch (Exception ex)
                {
                    // An RPC 400, thrown directly or wrapped as the inner exception,
                    // re-initialises state for every forward chat id, and break skips the
                    // remaining chats.
                    if (ex.InnerException is TL.RpcException { Code: 400 } ||
                        ex is RpcException { Code: 400 })
                    {
                        var ids = SettingsManager.Options.ForwardChats?.Select(x => x.ChatID).ToArray();
                        await TelegramClientManager.InitPts(ids, true);
                        break;
                    }
                }

            // Runs after a full loop and after the break path. Errors other than a 400 are
            // swallowed by the inner catch.
            SettingsManager.SaveSettings();
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
        finally
        {
            // Setting this to null lets the next one-minute tick start a new run.
            TelegramClientManager.OpenChannelTask = null;
        }
    }

    /// <summary>
    /// Nothing here resets MessageCatchUpTask, so CatchUpTimerOnElapsed starts another run only
    /// after other code sets it back to null.
    /// </summary>
    private static async void CatchUpTelegramMessages()
    {
        await TelegramClientManager.CatchUpTelegramMessages();
    }

    #region Timer Callback Methods

    private static void CatchUpTradeMessagesTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        if (TelegramClientManager.OpenChannelTask is not null)
            return;

        TelegramClientManager.OpenChannelTask = new Task(CatchUpTradeMessages);
        TelegramClientManager.OpenChannelTask.Start();
    }

    private static void CatchUpTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        // run telegram client catch upp if not already running.
        if (TelegramClientManager.MessageCatchUpTask is not null)
            return;

        if (!TelegramClientManager.IsConnected)
            return;

        // Skips the tick when no forward chats are configured, whether the array is null or empty.
        if (SettingsManager.Options.ForwardChats is null || SettingsManager.Options.ForwardChats.Length <= 0)
            return;

        TelegramClientManager.MessageCatchUpTask = new Task(CatchUpTelegramMessages);
        TelegramClientManager.MessageCatchUpTask.Start();
    }


    private static void KeepMetatraderConnectedOnElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
    {
        // Subscribers run on the timer's thread-pool thread, not the caller's.
        _onKeepMetatraderConnectedElapsed?.Invoke();
    }

    private static void GetQuoteTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        MetaTraderManager.UpdateQuotes();
    }

    private static void AccountBalanceUpdateTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        onUpdateAccountBalance?.Invoke();
    }

    private static void CheckNewUpdate(object? sender, ElapsedEventArgs e)
    {
        checkNewUpdateElapsed?.Invoke();
    }

    private static void SmartBotTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        onSmartBotElapsed?.Invoke();
    }

    private static void TimerTradeTimeOnElapsed(object? sender, ElapsedEventArgs e)
    {
        // Runs on every tick at the SmartBotWaitNotSend interval; whether the time actually
        // changes is decided inside the helper.
        DateTimeHelper.SetCorrectTimeIfNeeded();
    }

    #endregion
}
