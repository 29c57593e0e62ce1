/*
 * Contract for completing a pending string task source with given text.
 */
namespace TorbeLia.Services.Interfaces;

public interface IPromiseHandler
{
    TaskCompletionSource<string>? TaskCompSource { get; set; }

    void SetResult(string? text);
}
