/*
 * Toast display base. On start-up it subscribes to ToastService's show and hide events. A show
 * event maps the toast level to a background class, an icon and a heading, stores the message,
 * makes the toast visible and re-renders. A hide event just clears visibility. Disposal
 * unsubscribes both handlers, so the service stops calling a component that has been removed. A
 * derived component's markup reads the protected fields.
 */
using Microsoft.AspNetCore.Components;
using TorbeLia.Services;

namespace TorbeLia.Shared;

public class ToastBase : ZenvotraComponentBase, IDisposable
{
    protected string _heading;
    protected string _message;
    protected string _backgroundCssClass;
    protected string _iconCssClass;
    protected bool _isVisible;

    protected override async Task OnInitializedAsync()
    {
        // Subscribes once per component instance; Dispose must remove the same two handlers.
        ToastService.OnShow += ShowToast;
        ToastService.OnHide += HideToast;
        await base.OnInitializedAsync();
    }

    private void ShowToast(string message, ToastLevelEnum level, int duration = 5000)
    {
        BuildToastSettings(level, message);
        _isVisible = true;
        // The service raises this event rather than a UI event, so an explicit re-render is
        // required.
        StateHasChanged();
    }

    private void HideToast()
    {
        _isVisible = false;
        StateHasChanged();
    }

    private void BuildToastSettings(ToastLevelEnum level, string message)
    {
        // Any other level keeps the classes and heading from the previous toast; only the message
        // always changes.
        switch (level)
        {
            case ToastLevelEnum.Information:
                _backgroundCssClass = "bg-info";
                _iconCssClass = "info";
                _heading = "Information";
                break;
            case ToastLevelEnum.Success:
                _backgroundCssClass = "bg-success";
                _iconCssClass = "check";
                _heading = "Success";
                break;
            case ToastLevelEnum.Warning:
                _backgroundCssClass = "bg-warning";
                _iconCssClass = "exclamation";
                _heading = "Warning!";
                break;
            case ToastLevelEnum.Error:
                _backgroundCssClass = "bg-danger";
                _iconCssClass = "times";
                _heading = "Error!";
                break;
        }
        _message = message;
    }

    /// <summary>
    /// Blazor disposes components that implement IDisposable, so this runs when the toast leaves
    /// the render tree.
    /// </summary>
    void IDisposable.Dispose()
    {
        ToastService.OnShow -= ShowToast;
        ToastService.OnHide -= HideToast;
    }
}
