/*
 * Turns an exception into an ErrorLog whose Error text is Markdown: a two-column table of message
 * and source, then a stack trace section.
 */
using ZenvotraApi.Shared.Logging;
using System.Text;

namespace TorbeLia.Shared;

public static class ErrorLogHelper
{

    //Converts an exception to an ErrorLog
    public static ErrorLog CreateFromException(Exception ex)
    {
        var errorDescription = new StringBuilder();
        // The blank header row followed by the separator row is what makes Markdown render the
        // next lines as a table.
        errorDescription
            .AppendLine(@"|  |  |")
            .AppendLine(@"| --- | --- |")
            .AppendLine($"| **Exception Message:** | {ex.Message} |")
            .AppendLine($"| **Exception Source:** | {ex.Source} |")
            .AppendLine()
            .AppendLine("## Stack Trace")
            .AppendLine()
            .AppendLine(ex.StackTrace);

        string errorMarkdownText = errorDescription.ToString();

        // For an exception that was never thrown, TargetSite is null, so the signature is just
        // "."; the timestamp carries the server's local offset and the user is left blank.
        var errorLog = new ErrorLog
        {
            Error = errorMarkdownText,
            DateTimeStampZoned = DateTimeOffset.Now,
            ErrorSignature = $"{ex.TargetSite?.DeclaringType?.FullName}.{ex.TargetSite?.Name}",
            TriggeredByUser = "",
            ErrorSource = ex.Source
        };

        return errorLog;
    }
}
