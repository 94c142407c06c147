/*
 * Runs actions on the WPF application's UI thread: directly when the caller is already on it,
 * otherwise through the application dispatcher, either blocking or awaitable.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace WellaVo.Managers;

public class ThreadManager
{
    public static void InvokeOnMainThread(Action action)
    {
        if (IsUIThread())
        {
            action?.Invoke();
            return;
        }

        // Blocks the calling thread until the action has finished on the UI thread.
        Application.Current.Dispatcher.Invoke(action);
    }
    public static bool IsUIThread()
    {
        return Application.Current.Dispatcher.CheckAccess();
    }

    public static async Task InvokeOnMainThreadAsync(Action action)
    {
        if (IsUIThread())
        {
            action?.Invoke();
            return;
        }

        // Awaiting the dispatcher operation completes this task after the action has run.
        await Application.Current.Dispatcher.BeginInvoke(action);
    }
}
