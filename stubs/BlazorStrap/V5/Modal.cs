// Stand-in for BlazorStrap V5, written from the callers in src/: the modal and its header, content and footer parts.
using BlazorStrap.Shared.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BlazorStrap.V5
{
    /// <summary>Renders nothing while hidden; when shown, a Bootstrap modal with a backdrop, cascading itself as BSModalBase.</summary>
    public class BSModal : BSModalBase
    {
        [Parameter] public Size Size { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Shown) return;
            b.OpenComponent<CascadingValue<BSModalBase>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", (RenderFragment)Dialog);
            b.CloseComponent();
            // The backdrop has no click handler, so clicking it leaves the modal open in this
            // stub; in BlazorStrap a backdrop click hides the modal unless the backdrop is static.
            Html.Element(b, 4, "div", "modal-backdrop fade show", null);
        }

        private void Dialog(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "modal fade show");
            b.AddAttribute(2, "style", "display:block");
            b.AddAttribute(3, "tabindex", "-1");
            b.AddAttribute(4, "data-blazorstrap", DataId);
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", Html.Css("modal-dialog", Size switch
            {
                Size.Small => "modal-sm",
                Size.Large => "modal-lg",
                Size.ExtraLarge => "modal-xl",
                _ => null,
            }));
            b.OpenElement(7, "div");
            b.AddAttribute(8, "class", "modal-content");
            // When Content is null, ChildContent fills modal-content directly, so the header and
            // close button come only from a BSModalHeader inside it.
            if (Content == null) b.AddContent(9, ChildContent);
            else
            {
                b.OpenElement(10, "div");
                b.AddAttribute(11, "class", "modal-header");
                Html.Element(b, 12, "h5", "modal-title", Header);
                if (HasCloseButton) CloseButton(b, 13, this);
                b.CloseElement();
                Html.Element(b, 14, "div", "modal-body", Content(this));
            }
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }

        internal static void CloseButton(RenderTreeBuilder b, int seq, BSModalBase? modal)
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "btn-close");
            b.AddAttribute(3, "aria-label", "Close");
            if (modal != null) b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(modal, modal.HideAsync));
            b.CloseElement();
            b.CloseRegion();
        }
    }

    public class BSModalHeader : ComponentBase
    {
        [CascadingParameter] internal BSModalBase? Modal { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "modal-header");
            b.AddContent(2, ChildContent);
            BSModal.CloseButton(b, 3, Modal);
            b.CloseElement();
        }
    }

    public class BSModalContent : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "div", "modal-body", ChildContent);
    }

    public class BSModalFooter : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => Html.Element(b, 0, "div", "modal-footer", ChildContent);
    }
}
