/*
 * Routes exceptions that escape the WPF dispatcher to an error window, and Initialize must run
 * once Application.Current exists because it subscribes to that object's event.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using WellaVo.Settings;
using WellaVo.Model;
using WellaVo.Utils;


namespace WellaVo.Managers;

public static partial class CrashManager
{
    public static void Initialize()
    {
        Application.Current.DispatcherUnhandledException += OnUnhandledException;
    }

    private static void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        // Marking the exception handled keeps the application running, including for the ignored
        // messages below.
        e.Handled = true;

        // Known harmless errors are ignored
        if (e.Exception.ToString().Contains("Saving unavailable while Size of Document is unknown") || e.Exception.ToString().Contains("invalid argument name: mouseRelativePosition"))
            return;

        UIManager.ShowErrorWindows(e.Exception);
    }

}
