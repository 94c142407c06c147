/*
 * Subscribes OnDispatcherUnhandledException to the running WPF application's unhandled dispatcher
 * exceptions once Initialize is called.
 */
namespace WellaVo.Managers;

public static partial class CrashManager
{
    public static void Initialize() =>
        System.Windows.Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
}
