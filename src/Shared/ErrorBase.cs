/*
 * Logs an exception through the injected console logger, using a source string made from the
 * exception's type and message and an optional caller signature.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZenvotraApi.Shared.Logging;
using ZenvotraApi.NonDbLogging;

namespace TorbeLia.Shared;

public class ErrorBase : ComponentBase
{
    [Inject] private ConsoleErrorLogger ErrorLogger { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    public void ProcessError(Exception ex, string? callingMethodSignature = null)
    {
        var errorSource = $"Error:ProcessError - Type: {ex.GetType()} Message: {ex.Message}";
        // The null-conditional call skips logging when no logger was set.
        ErrorLogger?.LogError(
            ex,
            errorSource,
            callingMethodSignature,
            "");
    }
}
