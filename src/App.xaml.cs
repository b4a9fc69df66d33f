/*
 * Installs three process-wide exception handlers when the application starts and removes them on
 * exit. Exceptions of type ApplicationException on the UI thread are shown and marked handled, so
 * the app keeps running. Faulted tasks that nobody observed, and any other unhandled exception,
 * show a message through UiCommon.ShowErrorMessage and then end the process.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Namespace1;
public partial class App : Application
{
    private void Application_Startup(object sender, StartupEventArgs e)
    {
        DispatcherUnhandledException += Application_DispatcherUnhandledException;

        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
    }

    private void Application_Exit(object sender, ExitEventArgs e)
    {
        DispatcherUnhandledException -= Application_DispatcherUnhandledException;

        TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;

        AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
    }

    /// <summary>
    /// Only ApplicationException is marked handled; any other exception type leaves e.Handled false
    /// and carries on as unhandled.
    /// </summary>
    private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
        if (e.Exception is ApplicationException)
        {
            string message = "操作に失敗しました。";

            UiCommon.ShowErrorMessage(null, message, e.Exception);

            e.Handled = true;
            return;
        }
    }

    private void TaskScheduler_UnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        // The exception is marked observed before it is reported, and the process then exits with
        // code 2.
        e.SetObserved();

        string message = "申し訳ありません。" + "エラーが発生したためアプリを終了します(バックグランドスレッドでの発生)。";

        UiCommon.ShowErrorMessage(null, message, e.Exception);

        Environment.Exit(2);
    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        Exception exception1;
        // ExceptionObject can be any object, so a value that is not an Exception is wrapped in a
        // new ApplicationException to give the dialog a message.
        if (e.ExceptionObject is Exception exception2)
        {
            exception1 = exception2;
        }
        else
        {
            exception1 = new ApplicationException("例外でないものが投げられました。");
        }

        string message = "申し訳ありません。" + "エラーが発生したためアプリを終了します(1)。";

        UiCommon.ShowErrorMessage(null, message, exception1);

        // Exit code 1 tells this path apart from the unobserved-task path, which uses 2.
        Environment.Exit(1);
    }
}
