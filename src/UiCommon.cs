/*
 * Builds and shows an error dialog: the main message first, then the message of the exception and
 * of each inner exception, one per line, in a details section.
 */
using System;
using System.Text;
using System.Windows;

namespace Namespace1;
public static class UiCommon
{
    public static void ShowErrorMessage(Window? ownerWindow, string mainMessage, Exception? exception1)
    {
        // With no main message, the exception's own message takes its place and the details start
        // from its inner exception; an exception with no inner exception therefore shows its
        // message alone, with no details.
        if (mainMessage == "" && exception1 != null)
        {
            mainMessage = exception1.Message;
            exception1 = exception1.InnerException;
        }

        if (mainMessage == "")
        {
            mainMessage = "エラーが発生しました。";
        }

        StringBuilder stringBuilder1 = new StringBuilder();
        for (; exception1 != null; exception1 = exception1.InnerException)
        {
            stringBuilder1.AppendLine(exception1.Message);
        }

        string message = mainMessage;
        if (stringBuilder1.Length > 0)
        {
            message += Environment.NewLine + Environment.NewLine + "詳細: " + stringBuilder1.ToString();
        }

        // A null owner shows an unowned box, which is how App's handlers call it.
        if (ownerWindow == null)
        {
            MessageBox.Show(message);
        }
        else
        {
            MessageBox.Show(ownerWindow, message);
        }
    }
}
