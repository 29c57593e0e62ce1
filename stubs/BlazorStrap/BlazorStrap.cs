// Stand-in for BlazorStrap V5, written from the callers in src/: enums, the modal registry and AddBlazorStrap().
using BlazorStrap.Shared.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;

namespace BlazorStrap
{
    // Real order; Text must stay 11 (ZipCodeComponent casts 11). Currency is an extra member at the end.
    public enum InputType { Color, Date, DateTimeLocal, Email, Month, Number, Password, Range, Search, Select, Tel, Text, TextArea, Time, Url, Week, DataList, Currency }

    public enum BSColor { Default, Primary, Secondary, Success, Danger, Warning, Info, Light, Dark }

    /// <summary>Registry of the live modals, so a button's Target can reach the modal with that DataId.</summary>
    public interface IBlazorStrap
    {
        void Register(BSModalBase modal);
        void Unregister(BSModalBase modal);
        Task ToggleAsync(string target, BSModalBase? from);
    }

    internal sealed class BlazorStrapRegistry : IBlazorStrap
    {
        private readonly List<BSModalBase> _modals = new();
        public void Register(BSModalBase modal) => _modals.Add(modal);
        public void Unregister(BSModalBase modal) => _modals.Remove(modal);

        public async Task ToggleAsync(string target, BSModalBase? from)
        {
            // A button inside the modal it targets closes only that modal (many VideoModals share one DataId).
            if (from != null && from.DataId == target) { await from.HideAsync(); return; }
            foreach (var modal in _modals.Where(m => m.DataId == target).ToList()) await modal.ToggleAsync();
        }
    }

    public static class BlazorStrapServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazorStrap(this IServiceCollection services)
            => services.AddScoped<IBlazorStrap, BlazorStrapRegistry>();
    }

    internal static class Html
    {
        public static string Css(params string?[] parts)
            => string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p!.Trim()));

        // A region keeps the helper's own sequence numbers apart from the caller's.
        public static void Element(RenderTreeBuilder b, int seq, string tag, string? cssClass, RenderFragment? content)
        {
            b.OpenRegion(seq);
            b.OpenElement(0, tag);
            if (!string.IsNullOrEmpty(cssClass)) b.AddAttribute(1, "class", cssClass);
            b.AddContent(2, content);
            b.CloseElement();
            b.CloseRegion();
        }
    }
}
