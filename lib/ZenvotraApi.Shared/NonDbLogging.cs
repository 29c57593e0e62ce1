/*
 * Writes errors to the console's error stream: first a line with the local time in round-trip
 * format, the source, the method and the user, then the exception text.
 */
namespace ZenvotraApi.NonDbLogging;

public class ConsoleErrorLogger
{
    public ConsoleErrorLogger() { }

    public void LogError(Exception exception, string errorSource, string? callingMethodSignature, string triggeredByUser)
    {
        Console.Error.WriteLine($"[{DateTimeOffset.Now:o}] {errorSource} | method: {callingMethodSignature} | user: {triggeredByUser}");
        // A null exception produces an empty line.
        Console.Error.WriteLine(exception?.ToString());
    }
}
