/*
 * Contract for showing an error whose title and message may both be null.
 */
namespace ZenvotraApi.Shared.ApiClientBase.Interfaces;

public interface IErrorComponent
{
    void ShowError(string? title, string? message);
}
