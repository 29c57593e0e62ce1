/*
 * Renders facility answers in one of two layouts, depending on HighestRowNumber from the base
 * class. When it is zero, it shows an entry row: one editor component for each child question,
 * picked by the question's data type and fixed to row 1. Every editor gets the same QuestionList
 * and FlexResponseGuid. Otherwise it shows a card with a table that has one line per AnswerRowList
 * entry. Each line has an Actions dropdown that passes the row's CurrentRow to NavigateTo or Open.
 * Below the table, a button calls AddNewRowClicked so more facilities can be added.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace TorbeLia.Components
{
    public class FacilityDetailsDataGridComponent : FacilityDetailsDataGridComponentBase
    {

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Only a value of exactly zero shows the entry form; any other value, including a
            // negative one, shows the summary table instead.
            if (HighestRowNumber == 0)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "row");
                // A question whose DataType matches none of the branches below renders nothing,
                // and an empty ChildQuestionList leaves only an empty row div.
                foreach (var question in ChildQuestionList)
                {
                    if (question.DataType == FlexDataTypeEnum.Date)
                    {
                        // RowNumber is fixed at 1 in this layout, so every editor writes to the
                        // first answer row; later rows are reached through the table's Edit links.
                        __builder.OpenComponent<TorbeLia.Components.DateComponent>(2);
                        __builder.AddComponentParameter(3, "RowNumber", 1);
                        __builder.AddComponentParameter(4, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(5, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(6, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.String)
                    {
                        __builder.OpenComponent<TorbeLia.Components.StringComponent>(7);
                        __builder.AddComponentParameter(8, "RowNumber", 1);
                        __builder.AddComponentParameter(9, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(10, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(11, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.Int)
                    {
                        // Int and Decimal questions both use NumericComponent. Each branch still
                        // has its own sequence numbers (12–16 here, 17–21 below), so the renderer
                        // can tell the two positions apart when it compares renders.
                        __builder.OpenComponent<TorbeLia.Components.NumericComponent>(12);
                        __builder.AddComponentParameter(13, "RowNumber", 1);
                        __builder.AddComponentParameter(14, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(15, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(16, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.Decimal)
                    {
                        __builder.OpenComponent<TorbeLia.Components.NumericComponent>(17);
                        __builder.AddComponentParameter(18, "RowNumber", 1);
                        __builder.AddComponentParameter(19, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(20, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(21, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.Bool)
                    {
                        __builder.OpenComponent<TorbeLia.Components.SingleBoolComponent>(22);
                        __builder.AddComponentParameter(23, "RowNumber", 1);
                        __builder.AddComponentParameter(24, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(25, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(26, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.Facility)
                    {
                        // Questions of the Facility data type are edited with BodyComponent, which
                        // gets the same four parameters as the other editors.
                        __builder.OpenComponent<TorbeLia.Components.BodyComponent>(27);
                        __builder.AddComponentParameter(28, "RowNumber", 1);
                        __builder.AddComponentParameter(29, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(30, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(31, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.Combobox)
                    {
                        __builder.OpenComponent<TorbeLia.Components.ComboboxComponent>(32);
                        __builder.AddComponentParameter(33, "RowNumber", 1);
                        __builder.AddComponentParameter(34, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(35, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(36, "Question", question);
                        __builder.CloseComponent();
                    }
                    else if (question.DataType == FlexDataTypeEnum.ZipCode)
                    {
                        // ZipCode is the last handled type; any new FlexDataTypeEnum value needs
                        // its own branch here, or it will silently render nothing.
                        __builder.OpenComponent<TorbeLia.Components.ZipCodeComponent>(37);
                        __builder.AddComponentParameter(38, "RowNumber", 1);
                        __builder.AddComponentParameter(39, "QuestionList", QuestionList);
                        __builder.AddComponentParameter(40, "FlexResponseGuid", FlexResponseGuid);
                        __builder.AddComponentParameter(41, "Question", question);
                        __builder.CloseComponent();
                    }
                }
                __builder.CloseElement();
            }

            else
            {

                // Nesting here is col-12, then card, then card-body; these three wrappers are
                // closed by the last three CloseElement calls of this branch.
                __builder.OpenElement(42, "div");
                __builder.AddAttribute(43, "class", "col-12");
                __builder.OpenElement(44, "div");
                __builder.AddAttribute(45, "class", "card shadow my-3");
                __builder.OpenElement(46, "div");
                __builder.AddAttribute(47, "class", "card-body");
                __builder.AddMarkupContent(48, "<h3 class=\"card-title text-start\">Tank Facilities Added</h3>\r\n                ");
                __builder.OpenElement(49, "table");
                __builder.AddAttribute(50, "Class", "table table-bordered");
                // The header row is fixed markup, so the four columns of each body row below must
                // stay in this order: name, address, tank count, actions.
                __builder.AddMarkupContent(51, "<thead class=\"table-dark\"><tr><th>Facility Name</th>\r\n                            <th>Address line 1</th>\r\n                            <th>Tanks</th>\r\n                            <th>Actions</th></tr></thead>\r\n                    ");
                __builder.OpenElement(52, "tbody");

                // An empty AnswerRowList leaves the tbody empty, but the card, the header row and
                // the add button still appear.
                foreach (var item in AnswerRowList)
                {
                    __builder.OpenElement(53, "tr");
                    __builder.OpenElement(54, "td");
                    __builder.AddContent(55, item.FacilityName);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(56, "\r\n                                ");
                    __builder.OpenElement(57, "td");
                    __builder.AddContent(58, item.Address1);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(59, "\r\n                                ");
                    __builder.OpenElement(60, "td");
                    // AddContent turns TankCount into text, so a number such as 3 shows as "3" in
                    // the Tanks column.
                    __builder.AddContent(61, item.TankCount);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(62, "\r\n                                ");
                    __builder.OpenElement(63, "td");

                    __builder.OpenElement(64, "div");
                    __builder.AddAttribute(65, "class", "dropdown");
                    __builder.OpenComponent<BlazorStrap.V5.BSDropdown>(66);
                    // The Toggler fragment draws the "Actions" button that opens the menu, and the
                    // Content fragment below supplies the menu items.
                    __builder.AddAttribute(67, "Toggler", (RenderFragment)((__builder2) => {
                        __builder2.OpenComponent<BlazorStrap.V5.BSToggle>(68);
                        __builder2.AddComponentParameter(69, "IsButton", true);
                        __builder2.AddComponentParameter(70, "Class", "");
                        __builder2.AddAttribute(71, "ChildContent", (RenderFragment)((__builder3) => {
                            __builder3.AddContent(72, "Actions");
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                    ));
                    __builder.AddAttribute(73, "Content", (RenderFragment)((__builder2) => {
                        __builder2.OpenComponent<BlazorStrap.V5.BSDropdownItem>(74);
                        __builder2.AddAttribute(75, "ChildContent", (RenderFragment)((__builder3) => {
                            __builder3.OpenComponent<BlazorStrap.V5.BSLink>(76);
                            __builder3.AddComponentParameter(77, "Class", "dropdown-item");
                            // The lambda captures the loop variable item. In C# each foreach
                            // iteration has its own variable, so every row's link passes that
                            // row's CurrentRow and not the last row's value.
                            __builder3.AddComponentParameter(78, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => NavigateTo(item.CurrentRow)));
                            __builder3.AddAttribute(79, "ChildContent", (RenderFragment)((__builder4) => {
                                __builder4.AddContent(80, "Edit Tanks");
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(81, "\r\n                                                ");
                        __builder2.OpenComponent<BlazorStrap.V5.BSDropdownItem>(82);
                        __builder2.AddAttribute(83, "ChildContent", (RenderFragment)((__builder3) => {
                            __builder3.OpenComponent<BlazorStrap.V5.BSLink>(84);
                            __builder3.AddComponentParameter(85, "Class", "dropdown-item");
                            // Edit Facility passes the same CurrentRow to Open, so both menu items
                            // on a line act on the same answer row.
                            __builder3.AddComponentParameter(86, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Open(item.CurrentRow)));
                            __builder3.AddAttribute(87, "ChildContent", (RenderFragment)((__builder4) => {
                                __builder4.AddContent(88, "Edit Facility");
                            }
                            ));
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                    ));
                    // Closes the BSDropdown component and then its surrounding "dropdown" div.
                    __builder.CloseComponent();
                    __builder.CloseElement();

                    // Closes the actions cell and then the table row. These closes must match the
                    // opens at the top of the loop, or later rows would nest inside this one.
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                // Closes tbody and then table, after the last row.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(89, "\r\n                ");
                __builder.OpenElement(90, "div");
                __builder.AddAttribute(91, "class", "col-12");
                // The element is named "Button" with a capital letter, but HTML treats tag names
                // without regard to case, so the browser still renders a normal button.
                __builder.OpenElement(92, "Button");
                __builder.AddAttribute(93, "Class", "btn btn-primary");
                // The onclick handler is created with this component as receiver, so the component
                // re-renders after AddNewRowClicked and reflects any change to the rows.
                __builder.AddAttribute(94, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddNewRowClicked));
                __builder.AddContent(95, "Add a new facility");
                __builder.CloseElement();
                __builder.CloseElement();
                // Closes the card-body, card and col-12 wrappers, in that order, that were opened
                // at the start of this branch.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }
}
