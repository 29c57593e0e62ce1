// Stand-in for Blazored.Modal, written from the callers in src/: parameters, options, the service, the cascade and the modal instance.
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.Modal
{
    public enum ModalSize { Small, Medium, Large, ExtraLarge }

    public enum ModalPosition { TopCenter, TopLeft, TopRight, Middle, BottomLeft, BottomRight }

    public class ModalOptions
    {
        public ModalSize? Size { get; set; }
        public ModalPosition? Position { get; set; }
    }

    /// <summary>Named values set as component parameters on the shown component.</summary>
    public class ModalParameters : IEnumerable<KeyValuePair<string, object?>>
    {
        private readonly Dictionary<string, object?> _values = new();

        public ModalParameters Add(string parameterName, object? value)
        {
            _values[parameterName] = value;
            return this;
        }

        public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() => _values.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IModalReference
    {
        void Close();
    }

    internal sealed class ModalReference(ModalService service, Type component, string title, ModalParameters parameters, ModalOptions options) : IModalReference
    {
        public Type Component { get; } = component;
        public string Title { get; } = title;
        public ModalParameters Parameters { get; } = parameters;
        public ModalOptions Options { get; } = options;
        /// <summary>
        /// Close only removes the modal here and gives no result; in Blazored.Modal,
        /// IModalReference also exposes a Result task that completes when the modal closes.
        /// </summary>
        public void Close() => service.Remove(this);
    }

    /// <summary>Renders one open modal and cascades itself to the component shown in it.</summary>
    public class BlazoredModalInstance : ComponentBase
    {
        private ModalReference? _reference;

        // Set only by CascadingBlazoredModal; read by hand so the parameter can stay internal.
        public override Task SetParametersAsync(ParameterView parameters)
        {
            var reference = parameters.GetValueOrDefault<ModalReference>(nameof(ModalReference));
            if (reference == _reference) return Task.CompletedTask; // same modal: keep the shown component as it is
            _reference = reference;
            return base.SetParametersAsync(ParameterView.Empty);
        }

        public Task CloseAsync()
        {
            // Closing here only removes the modal from the open list, with no ModalResult; in
            // Blazored.Modal, CloseAsync also completes the reference's Result for a caller
            // awaiting it.
            _reference?.Close();
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (_reference == null) return;
            var options = _reference.Options;
            b.OpenComponent<CascadingValue<BlazoredModalInstance>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenElement(4, "div");
                c.AddAttribute(5, "class", "modal fade show");
                c.AddAttribute(6, "style", "display:block");
                c.AddAttribute(7, "tabindex", "-1");
                c.OpenElement(8, "div");
                // Only Middle changes the markup, and Medium or a null Size adds no size class, so
                // every other position renders like the default; Blazored.Modal places the dialog
                // at each ModalPosition.
                c.AddAttribute(9, "class", string.Join(" ", "modal-dialog", options.Size switch
                {
                    ModalSize.Small => "modal-sm",
                    ModalSize.Large => "modal-lg",
                    ModalSize.ExtraLarge => "modal-xl",
                    _ => "",
                }, options.Position == ModalPosition.Middle ? "modal-dialog-centered" : "").Trim());
                c.OpenElement(10, "div");
                c.AddAttribute(11, "class", "modal-content");
                c.OpenElement(12, "div");
                c.AddAttribute(13, "class", "modal-header");
                c.OpenElement(14, "h5");
                c.AddAttribute(15, "class", "modal-title");
                c.AddContent(16, _reference.Title);
                c.CloseElement();
                c.OpenElement(17, "button");
                c.AddAttribute(18, "type", "button");
                c.AddAttribute(19, "class", "btn-close");
                c.AddAttribute(20, "aria-label", "Close");
                c.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                c.CloseElement();
                c.CloseElement();
                c.OpenElement(22, "div");
                c.AddAttribute(23, "class", "modal-body");
                c.OpenComponent(24, _reference.Component);
                foreach (var (name, value) in _reference.Parameters) c.AddComponentParameter(25, name, value);
                c.CloseComponent();
                c.CloseElement();
                c.CloseElement();
                c.CloseElement();
                c.CloseElement();
                // This backdrop has no click handler, so a click outside the dialog never closes
                // it here; by default, Blazored.Modal cancels the modal on a background click.
                c.OpenElement(26, "div");
                c.AddAttribute(27, "class", "modal-backdrop fade show");
                c.CloseElement();
            }));
            b.CloseComponent();
        }
    }

    /// <summary>Cascades IModalService around ChildContent and the open modals (so a modal can open another); showing or closing a
    /// modal re-renders only the open modals, so the page under them stays as it is.</summary>
    public class CascadingBlazoredModal : ComponentBase
    {
        [Inject] private IModalService ModalService { get; set; } = default!;
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<IModalService>>(0);
            b.AddComponentParameter(1, "Value", ModalService);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", (RenderFragment)(c =>
            {
                c.AddContent(4, ChildContent);
                c.OpenComponent<OpenModals>(5);
                c.CloseComponent();
            }));
            b.CloseComponent();
        }
    }

    /// <summary>Renders the open modals and re-renders on every show or close.</summary>
    internal sealed class OpenModals : ComponentBase, IDisposable
    {
        [Inject] private IModalService ModalService { get; set; } = default!;

        protected override void OnInitialized()
        {
            if (ModalService is ModalService service) service.Changed += OnChanged;
        }

        private void OnChanged() => _ = InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (ModalService is not ModalService service) return;
            foreach (var reference in service.Open)
            {
                b.OpenComponent<BlazoredModalInstance>(0);
                b.SetKey(reference);
                b.AddComponentParameter(1, nameof(ModalReference), reference);
                b.CloseComponent();
            }
        }

        public void Dispose()
        {
            if (ModalService is ModalService service) service.Changed -= OnChanged;
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredModal(this IServiceCollection services)
            => services.AddScoped<IModalService, ModalService>();
    }
}

namespace Blazored.Modal.Services
{
    public interface IModalService
    {
        IModalReference Show<TComponent>(string title, ModalParameters parameters, ModalOptions options) where TComponent : IComponent;
    }

    internal sealed class ModalService : IModalService
    {
        private readonly List<ModalReference> _open = new();
        public event Action? Changed;
        public IReadOnlyList<ModalReference> Open => _open;

        public IModalReference Show<TComponent>(string title, ModalParameters parameters, ModalOptions options) where TComponent : IComponent
        {
            var reference = new ModalReference(this, typeof(TComponent), title, parameters, options);
            _open.Add(reference);
            Changed?.Invoke();
            return reference;
        }

        internal void Remove(ModalReference reference)
        {
            if (_open.Remove(reference)) Changed?.Invoke();
        }
    }
}
