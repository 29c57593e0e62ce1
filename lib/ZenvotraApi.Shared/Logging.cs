/*
 * Describes one error log entry: the message, an offset-aware timestamp, a signature, the
 * triggering user and the source, with all strings empty rather than null by default.
 */
namespace ZenvotraApi.Shared.Logging;

public class ErrorLog
{
    public string Error { get; set; } = "";
    public DateTimeOffset DateTimeStampZoned { get; set; }
    public string ErrorSignature { get; set; } = "";
    public string TriggeredByUser { get; set; } = "";
    public string ErrorSource { get; set; } = "";
}
