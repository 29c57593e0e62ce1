/*
 * Lets JavaScript complete a .NET task: the caller assigns TaskCompSource, and then JS calls
 * SetResult with the text.
 */
using Microsoft.JSInterop;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Services
{
    public class PromiseHandler : IPromiseHandler
    {
        public TaskCompletionSource<string>? TaskCompSource { get; set; }
   
        [JSInvokable]
        public void SetResult(string? text)
        {
            TaskCompSource!.SetResult(text!);
        }
    }
}
