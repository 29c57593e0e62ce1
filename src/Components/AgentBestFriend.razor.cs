/*
 * Renders a contact card for the agent's best broker contact, with photo, name and phone, chat,
 * email and address-book links, followed by a "Talk To Someone" modal that lists up to three
 * broker contacts with their phone numbers. The card is drawn only when a best contact exists and
 * has a photo URL. The modal is rendered on every pass, so it exists even when the card does not.
 * The address-book link opens it through ShowTalkToSomeoneModal, which is inherited from the base
 * class. The modal instance is captured into TalkToSomeoneModal on each render.
 */
using BlazorStrap;
using BlazorStrap.Shared.Components.Modal;
using BlazorStrap.V5;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Routing;
using System.Linq;
using ZenvotraApi.Shared;

namespace TorbeLia.Components
{
    public class AgentBestFriend : AgentBestFriendBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both conditions must hold. A contact whose photo URL is null, empty or whitespace
            // hides the whole card, including the phone, chat and email links, and not just the
            // image.
            if (PathfinderAgent?.BestBrokerContact is not null
                && !string.IsNullOrWhiteSpace(PathfinderAgent?.BestBrokerContact.WebPhotoUrl))
            {
                // The outer row aligns two columns vertically: the left holds the heading, photo
                // and name, and the right holds the stacked icon links.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "row align-items-center");

                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col-auto");
                builder.AddMarkupContent(4, "<span>Talk To Someone</span><br>");
                builder.OpenElement(5, "img");
                builder.AddAttribute(6, "src", PathfinderAgent.BestBrokerContact.WebPhotoUrl);
                builder.AddAttribute(7, "class", "card-img-top team-member-image");
                builder.AddAttribute(8, "style", "height:100px; width:auto");
                builder.AddAttribute(9, "alt", "Team Member Image");
                builder.CloseElement();
                builder.AddMarkupContent(10, "<br>");
                builder.OpenElement(11, "span");
                builder.AddContent(12, PathfinderAgent.BestBrokerContact.EmployeeName);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "col-auto d-flex flex-column align-items-start");
                // The negative left margin pulls the icon column toward the photo column, and the
                // small top margin lines the first icon up under the heading.
                builder.AddAttribute(16, "style", "margin-left:-40px; margin-top:5px;");

                builder.OpenElement(17, "a");
                // The phone number is concatenated as is, so a null number produces the bare link
                // "tel:".
                builder.AddAttribute(18, "href", "tel:" + PathfinderAgent.BestBrokerContact.PhoneNumber);
                builder.AddMarkupContent(19, "<span class=\"fa fa-phone mb-2 larger-icon\"></span>");
                builder.CloseElement();

                // Online status picks between a clickable chat icon that calls the page-level
                // script function and a greyed icon whose pointer events are disabled. Each branch
                // uses its own sequence number, so the diff treats the two as distinct frames.
                if (PathfinderAgent.BestBrokerContact.IsOnline)
                {
                    builder.AddMarkupContent(20, "<a href=\"#\" onclick=\"yaketyYakChangeClass()\"><span class=\"fa fa-commenting mb-2 larger-icon\"></span></a>");
                }
                else
                {
                    builder.AddMarkupContent(21, "<a id=\"chatLink\" href=\"#\" style=\"color: gray; pointer-events: none; cursor: not-allowed;\"><span class=\"fa fa-commenting mb-2 larger-icon\"></span></a>");
                }

                builder.OpenElement(22, "a");
                // The mailto address comes from the contact's Login field, not from a separate
                // email field.
                builder.AddAttribute(23, "href", "mailto:" + PathfinderAgent.BestBrokerContact.Login);
                builder.AddMarkupContent(24, "<span class=\"fa fa-envelope mb-2 larger-icon\"></span>");
                builder.CloseElement();

                builder.OpenElement(26, "a");
                builder.AddAttribute(27, "href", "#");
                // The click handler is bound to this component, so the modal opens through the
                // inherited method and the component re-renders afterwards.
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowTalkToSomeoneModal(); }));
                // Preventing the default action stops the browser from following "#", which would
                // otherwise alter the URL or scroll the page.
                builder.AddEventPreventDefaultAttribute(29, "onclick", true);
                builder.AddMarkupContent(30, "<span class=\"fa fa-address-book larger-icon\"></span>");
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            // The modal sits outside the card's if block, so the component reference is captured
            // even when no best contact is shown.
            builder.OpenComponent<BSModal>(31);
            builder.AddAttribute(32, "DataId", "talkToSomeone");
            builder.AddAttribute(33, "Header", (RenderFragment)(header => header.AddContent(34, "Talk To Someone")));
            // The modal's context argument is not used; the body depends only on PathfinderAgent.
            builder.AddAttribute(35, "Content", (RenderFragment<BSModalBase>)(context => content =>
            {
                // If either the agent or its contact list is null, the modal opens with an empty
                // body.
                if (PathfinderAgent is not null && PathfinderAgent.BestBrokerContacts is not null)
                {
                    // Each contact gets its own bordered, striped table: the header cell holds the
                    // name and a single body row holds the phone. With five contacts, only the
                    // first three tables are built.
                    foreach (Employee employee in PathfinderAgent.BestBrokerContacts.Take(3))
                    {
                        content.OpenComponent<BSTable>(36);
                        content.AddAttribute(37, "Color", BSColor.Default);
                        content.AddAttribute(38, "IsBordered", true);
                        content.AddAttribute(39, "IsBorderLess", false);
                        content.AddAttribute(40, "IsCaptionTop", false);
                        content.AddAttribute(41, "IsStriped", true);
                        content.AddAttribute(42, "ChildContent", (RenderFragment)(table =>
                        {
                            table.OpenComponent<BSTHead>(43);
                            table.AddAttribute(44, "ChildContent", (RenderFragment)(head =>
                            {
                                head.OpenComponent<BSTR>(45);
                                head.AddAttribute(46, "ChildContent", (RenderFragment)(headRow =>
                                {
                                    headRow.OpenComponent<BSTD>(47);
                                    headRow.AddAttribute(48, "ChildContent", (RenderFragment)(cell =>
                                    {
                                        cell.AddContent(50, employee.EmployeeName);
                                    }));
                                    headRow.CloseComponent();
                                }));
                                head.CloseComponent();
                            }));
                            table.CloseComponent();

                            table.OpenComponent<BSTBody>(52);
                            table.AddAttribute(53, "ChildContent", (RenderFragment)(body =>
                            {
                                body.OpenComponent<BSTR>(54);
                                body.AddAttribute(55, "ChildContent", (RenderFragment)(bodyRow =>
                                {
                                    bodyRow.OpenComponent<BSTD>(56);
                                    bodyRow.AddAttribute(57, "ChildContent", (RenderFragment)(cell =>
                                    {
                                        cell.AddMarkupContent(58, "<label>Phone: </label>");
                                        cell.OpenElement(59, "label");
                                        cell.AddContent(60, employee.PhoneNumber);
                                        cell.CloseElement();
                                    }));
                                    bodyRow.CloseComponent();
                                }));
                                body.CloseComponent();
                            }));
                            table.CloseComponent();
                        }));
                        content.CloseComponent();
                    }
                }
            }));
            // The reference capture comes after all attribute frames of the modal, because the
            // render tree builder requires attributes to come first.
            builder.AddComponentReferenceCapture(61, value => TalkToSomeoneModal = (BSModal)value);
            builder.CloseComponent();
        }
    }
}
