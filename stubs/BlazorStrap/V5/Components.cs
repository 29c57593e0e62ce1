// Stand-in for BlazorStrap V5, written from the callers in src/: buttons, labels, inputs, tables and dropdowns as plain Bootstrap 5 markup.
using System.Globalization;
using BlazorStrap.Shared.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BlazorStrap.V5
{
    public enum Size { None, ExtraSmall, Small, Medium, Large, ExtraLarge, ExtraExtraLarge }

    public static class BS
    {
        public static string Form_Check => "form-check ";
    }

    public class BSButton : ComponentBase
    {
        [Inject] internal IBlazorStrap Registry { get; set; } = default!;
        [CascadingParameter] internal BSModalBase? ParentModal { get; set; }

        [Parameter] public string? Class { get; set; }
        [Parameter] public BSColor Color { get; set; }
        [Parameter] public bool IsLink { get; set; }
        [Parameter] public string? Target { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object>? Attributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, IsLink ? "a" : "button");
            b.AddMultipleAttributes(1, Attributes);
            if (IsLink) b.AddAttribute(2, "href", "javascript:void(0);");
            else b.AddAttribute(3, "type", "button");
            var color = IsLink ? "btn-link" : Color == BSColor.Default ? null : "btn-" + Color.ToString().ToLowerInvariant();
            b.AddAttribute(4, "class", Html.Css("btn", color, Class));
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
            b.AddContent(6, ChildContent);
            b.CloseElement();
        }

        private async Task ClickAsync(MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(Target)) await Registry.ToggleAsync(Target, ParentModal);
            await OnClick.InvokeAsync(e);
        }
    }

    public class BSLabel : ComponentBase
    {
        [Parameter] public bool IsCheckLabel { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object>? Attributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "label");
            b.AddMultipleAttributes(1, Attributes);
            b.AddAttribute(2, "class", Html.Css(IsCheckLabel ? "form-check-label" : "form-label", Class));
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    public class BSInput<TValue> : ComponentBase
    {
        [Parameter] public TValue? Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public InputType InputType { get; set; } = InputType.Text;
        [Parameter] public bool AutoSize { get; set; } // not in real BlazorStrap; accepted, no effect
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var select = InputType == InputType.Select;
            b.OpenElement(0, select ? "select" : "input");
            b.AddMultipleAttributes(1, AdditionalAttributes);
            if (!select) b.AddAttribute(2, "type", InputType == InputType.Currency ? "text" : InputType.ToString().ToLowerInvariant());
            b.AddAttribute(3, "class", select ? "form-select" : "form-control");
            b.AddAttribute(4, "value", Format(Value));
            b.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangedAsync));
            if (select) b.AddContent(6, ChildContent);
            b.CloseElement();
        }

        private string? Format(TValue? value) => value switch
        {
            null => null,
            DateTime d => d.ToString(InputType == InputType.Date ? "yyyy-MM-dd" : "s", CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        private async Task ChangedAsync(ChangeEventArgs e)
        {
            if (!BindConverter.TryConvertTo<TValue>(e.Value?.ToString(), CultureInfo.InvariantCulture, out var value)) return;
            Value = value;
            await ValueChanged.InvokeAsync(value!);
        }
    }

    public class BSInputRadio<TValue> : ComponentBase
    {
        [Parameter] public TValue? CheckedValue { get; set; }
        [Parameter] public TValue? Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            b.AddAttribute(1, "type", "radio");
            b.AddAttribute(2, "class", "form-check-input");
            b.AddAttribute(3, "checked", Equals(Value, CheckedValue));
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
            b.CloseElement();
        }

        private async Task ClickAsync()
        {
            Value = CheckedValue;
            await ValueChanged.InvokeAsync(CheckedValue!);
        }
    }

    public class BSTable : ComponentBase
    {
        [Parameter] public BSColor Color { get; set; }
        [Parameter] public bool IsBordered { get; set; }
        [Parameter] public bool IsBorderLess { get; set; }
        [Parameter] public bool IsCaptionTop { get; set; }
        [Parameter] public bool IsStriped { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "table", Html.Css("table",
            Color == BSColor.Default ? null : "table-" + Color.ToString().ToLowerInvariant(),
            IsBordered ? "table-bordered" : null, IsBorderLess ? "table-borderless" : null,
            IsCaptionTop ? "caption-top" : null, IsStriped ? "table-striped" : null), ChildContent);
    }

    public class BSTHead : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "thead", null, ChildContent);
    }

    public class BSTBody : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "tbody", null, ChildContent);
    }

    public class BSTR : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "tr", null, ChildContent);
    }

    public class BSTD : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "td", null, ChildContent);
    }

    /// <summary>
    /// In this stub the menu opens and closes only through BSToggle clicks and BSLink's Close call,
    /// so a click outside leaves it open; BlazorStrap's dropdown closes on an outside click by
    /// default.
    /// </summary>
    public class BSDropdown : ComponentBase
    {
        private bool _open;
        [Parameter] public RenderFragment? Toggler { get; set; }
        [Parameter] public RenderFragment? Content { get; set; }

        internal bool IsOpen => _open;
        internal void Toggle() { _open = !_open; StateHasChanged(); }
        internal void Close() { if (_open) Toggle(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "dropdown");
            b.OpenComponent<CascadingValue<BSDropdown>>(2);
            b.AddComponentParameter(3, "Value", this);
            b.AddComponentParameter(4, "IsFixed", true);
            b.AddComponentParameter(5, "ChildContent", (RenderFragment)(c =>
            {
                c.AddContent(6, Toggler);
                Html.Element(c, 7, "ul", Html.Css("dropdown-menu", _open ? "show" : null), Content);
            }));
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class BSToggle : ComponentBase
    {
        [CascadingParameter] internal BSDropdown? Dropdown { get; set; }
        [Parameter] public bool IsButton { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, IsButton ? "button" : "a");
            if (IsButton) b.AddAttribute(1, "type", "button");
            else b.AddAttribute(2, "href", "javascript:void(0);");
            b.AddAttribute(3, "class", Html.Css(IsButton ? "btn" : null, "dropdown-toggle", Class));
            b.AddAttribute(4, "aria-expanded", Dropdown?.IsOpen == true ? "true" : "false");
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Dropdown?.Toggle()));
            b.AddContent(6, ChildContent);
            b.CloseElement();
        }
    }

    public class BSDropdownItem : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "li", null, ChildContent);
    }

    public class BSLink : ComponentBase
    {
        [Inject] internal IBlazorStrap Registry { get; set; } = default!;
        [CascadingParameter] internal BSDropdown? Dropdown { get; set; }
        [CascadingParameter] internal BSModalBase? ParentModal { get; set; }

        [Parameter] public string? Class { get; set; }
        [Parameter] public string? Target { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "a");
            b.AddAttribute(1, "href", "javascript:void(0);");
            if (!string.IsNullOrEmpty(Class)) b.AddAttribute(2, "class", Class);
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
            b.AddContent(4, ChildContent);
            b.CloseElement();
        }

        private async Task ClickAsync(MouseEventArgs e)
        {
            Dropdown?.Close();
            if (!string.IsNullOrEmpty(Target)) await Registry.ToggleAsync(Target, ParentModal);
            await OnClick.InvokeAsync(e);
        }
    }
}
