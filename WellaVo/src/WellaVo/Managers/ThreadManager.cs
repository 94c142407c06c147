/*
 * Runs actions on the WPF application's dispatcher thread, executing them inline when the caller
 * is already that thread.
 */
namespace WellaVo.Managers;

public class ThreadManager
{
    public static void InvokeOnMainThread(Action? action)
    {
        if (!IsUIThread())
        {
            if (action != null)
            {
                // Invoke blocks the caller until the action has finished on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(action);
            }

            return;
        }
        
        action?.Invoke();
    }

    /// <summary>
    /// Blocks the calling thread for the given milliseconds.
    /// </summary>
    public static void Wait(int milliseconds)
    {
        Thread.Sleep(milliseconds);
    }

    public static bool IsUIThread()
    {
        return System.Windows.Application.Current.Dispatcher.CheckAccess();
    }

    public static async Task InvokeOnMainThreadAsync(Action action)
    {
        if (!IsUIThread())
        {
            // Awaiting the DispatcherOperation completes once the queued action has run, without
            // blocking the calling thread.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            
            return;
        }
        
        action?.Invoke();
    }
}
