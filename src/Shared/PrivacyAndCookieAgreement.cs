/*
 * Cookie consent banner plus a privacy-policy modal. On start-up it reads a consent flag from
 * local storage. The banner shows until that flag equals "AcceptedCookies". Accepting, from either
 * the banner or the modal, stores the flag and sets the property, so the banner disappears on the
 * next render. Refusing only navigates to the /CookieRefusal page and stores nothing, so the
 * refusal is not remembered. The modal is always in the markup and opens from the banner's "Cookie
 * Policy" link.
 */
using BlazorStrap;
using BlazorStrap.V5;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Shared;

public class PrivacyAndCookieAgreement : ComponentBase
{

    [Inject] private ILocalStorageService LocalStorage { get; set; }
    [Inject] private NavigationManager NavManager { get; set; }

    /// <summary>
    /// Only the exact value "AcceptedCookies" hides the banner; any other value, including null
    /// before the stored value loads, shows it.
    /// </summary>
    public string PrivacyPolicyNotification { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The stored value arrives after the first render, so an accepting visitor may briefly see
        // the banner before ComponentBase re-renders.
        PrivacyPolicyNotification = await LocalStorage.GetItem("PrivacyPolicyNotification");
    }
    
    /// <summary>
    /// Navigates inside the app without forcing a full reload; it has no awaits and runs
    /// synchronously.
    /// </summary>
    private async Task CookieRefusal()
    {
        // Redirect if user refuses cookies
        NavManager.NavigateTo("/CookieRefusal", false);
    }

    private async Task AcceptCookie()
    {
        // store the key in local storage
        // set the PrivacyPolicyNotification property
        await LocalStorage.SetItem<string>("PrivacyPolicyNotification", "AcceptedCookies");
        // Setting the property as well hides the banner on the re-render after the click, without
        // reading storage again.
        PrivacyPolicyNotification = "AcceptedCookies";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Banner markup; element sequence numbers are fixed per position so Blazor can compare
        // renders.
        if (PrivacyPolicyNotification != "AcceptedCookies")
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row justify-content-center");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12 col-md-8 alert cookie-banner bg-light");
            builder.AddAttribute(4, "role", "alert");
            builder.AddAttribute(5, "id", "cookieBanner");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-12 col-lg-9");
            builder.OpenElement(10, "p");
            builder.AddMarkupContent(11, "We use cookies to deliver our online services.<br> For the full details of each of the cookies we use please see our ");
            // Target "cookieModal" matches the DataId of the modal below, which links this button
            // to that modal.
            builder.OpenComponent<BSButton>(12);
            builder.AddAttribute(13, "IsLink", true);
            builder.AddAttribute(14, "Class", "p-0");
            builder.AddAttribute(15, "Target", "cookieModal");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(linkContent => linkContent.AddContent(17, "Cookie Policy")));
            builder.CloseComponent();
            builder.AddMarkupContent(18, " <br> To proceed to the site and consent to our cookies, click Accept Cookies.");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col align-self-end");
            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "type", "button");
            builder.AddAttribute(24, "class", "btn btn-primary okToCookies float-end");
            // Accept on the banner uses the same handler as the modal's Accept button.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AcceptCookie));
            builder.AddContent(26, "Accept Cookies");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Rendered whether or not cookies were accepted; it stays hidden until a button targeting
        // "cookieModal" opens it.
        builder.OpenComponent<BSModal>(27);
        builder.AddAttribute(28, "DataId", "cookieModal");
        builder.AddAttribute(29, "HideOnValidSubmit", true);
        builder.AddAttribute(30, "Size", BlazorStrap.V5.Size.Large);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<BSModalHeader>(32);
            modal.AddAttribute(33, "ChildContent", (RenderFragment)(header =>
                header.AddMarkupContent(34, "<h5 class=\"modal-title\">Privacy Policy</h5>")));
            modal.CloseComponent();

            modal.OpenComponent<BSModalContent>(36);
            modal.AddAttribute(37, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(38, "<h4 class=\"text-start\">Cookies used on our site consist of the following:</h4>");
                content.AddMarkupContent(39, "<h5 class=\"text-start\">Strictly Necessary Cookies</h5>");
                content.AddMarkupContent(40, "<p>Cookies set in response to actions made by you such as logging in and filling out forms. These cookies do not store any personally identifiable information.</p>");
                content.AddMarkupContent(41, "<h5 class=\"text-start\">Functional Cookies</h5>");
                content.AddMarkupContent(42, "<p>These cookies enable the website to provide enhanced functionality and personalization.</p>");
                content.AddMarkupContent(43, "<h5 class=\"text-start\">Analytics Cookies</h5>");
                content.AddMarkupContent(44, "<p>These cookies allow us to count visits and determine which pages are more popular. All information these cookies collect is aggregated and anonymous.</p>");
                // Bootstrap's d-none keeps this paragraph in the markup but hides it.
                content.AddMarkupContent(45, "<p class=\"d-none\">If you would like any personal information already collected removed from our database contact <a href=\"mailto:service@company.example\"> service@company.example</a></p>");
                content.AddMarkupContent(46, "<p class=\"text-danger\">If you refuse you cannot use this site</p>");
            }));
            modal.CloseComponent();

            modal.OpenComponent<BSModalFooter>(48);
            modal.AddAttribute(49, "ChildContent", (RenderFragment)(footer =>
            {
                footer.OpenComponent<BSButton>(50);
                footer.AddAttribute(51, "Class", "btn");
                footer.AddAttribute(52, "Color", BSColor.Danger);
                footer.AddAttribute(53, "Target", "cookieModal");
                // Refuse both targets the modal and calls CookieRefusal, which leaves the stored
                // flag unchanged.
                footer.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CookieRefusal));
                footer.AddAttribute(55, "ChildContent", (RenderFragment)(refuseContent => refuseContent.AddContent(56, "Refuse")));
                footer.CloseComponent();

                footer.OpenComponent<BSButton>(58);
                footer.AddAttribute(59, "Class", "btn");
                footer.AddAttribute(60, "Color", BSColor.Primary);
                footer.AddAttribute(61, "Target", "cookieModal");
                // Accept here stores the same flag as the banner's button.
                footer.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AcceptCookie));
                footer.AddAttribute(63, "ChildContent", (RenderFragment)(acceptContent => acceptContent.AddContent(64, "Accept Cookies")));
                footer.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
