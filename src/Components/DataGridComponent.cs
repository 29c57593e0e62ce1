/*
 * Renders a repeating-row question as an editable table, or hands the whole question to
 * FacilityDetailsDataGridComponent when its data name is FacilityDetails. The header comes from
 * the question's child questions and each body row from its AnswerRow's questions; both are
 * filtered by IsQuestionVisible. Every row ends with a Delete cell, matching the Options header.
 * RenderCell chooses an input component by data type for each cell. A totals row and an add-row
 * button close the grid.
 */
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen.Blazor;
using System;
using ZenvotraApi.Shared;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
	public class DataGridComponent : DataGridComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (!Visible)
			{
				return;
			}

			// This path returns before any table is opened. It passes RowNumber and QuestionList
			// rather than the ChildQuestionList that the generic cells use.
			if (Question.DataName == "FacilityDetails")
			{
				builder.OpenComponent<FacilityDetailsDataGridComponent>(0);
				builder.AddComponentParameter(1, "RowNumber", RowNumber);
				builder.AddComponentParameter(2, "QuestionList", QuestionList);
				builder.AddComponentParameter(3, "FlexResponseGuid", FlexResponseGuid);
				builder.AddComponentParameter(4, "Question", Question);
				builder.CloseComponent();
				return;
			}

			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "col-12 mb-2");
			builder.AddAttribute(7, "style", "padding-top: 25px; padding-bottom: 25px;");
			builder.OpenElement(8, "table");
			builder.AddAttribute(9, "Class", "table table-bordered");

			builder.OpenElement(10, "thead");
			builder.AddAttribute(11, "class", "table-secondary");
			builder.OpenElement(12, "tr");
			// Header cells follow Question.ChildQuestions while body cells follow each row's
			// DataGridQuestions. Because visibility is checked separately for each list, columns
			// line up only if both lists hold the same questions in the same order.
			foreach (FlexQuestion childQuestion in Question.ChildQuestions)
			{
				if (IsQuestionVisible(childQuestion))
				{
					builder.OpenElement(13, "th");
					builder.AddContent(14, childQuestion.QuestionText);
					builder.CloseElement();
				}
			}
			builder.AddMarkupContent(17, "<th>Options</th>");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(18, "\r\n                ");

			builder.OpenElement(19, "tbody");
			builder.AddAttribute(20, "class", "datagrid-tbody");
			builder.AddAttribute(21, "data-question-data-name", Question.DataName);
			foreach (AnswerRow row in AnswerRowList)
			{
				builder.OpenElement(22, "tr");
				// Keying rows by CurrentRow lets Blazor keep a row's element and child components
				// with that row when an earlier row is deleted, instead of shifting inputs onto
				// its neighbours. Two sibling rows with the same CurrentRow make Blazor throw
				// during diffing.
				builder.SetKey(row.CurrentRow);
				foreach (FlexQuestion cellQuestion in row.DataGridQuestions)
				{
					if (IsQuestionVisible(cellQuestion))
					{
						RenderCell(builder, row, cellQuestion);
					}
				}
				builder.OpenElement(97, "td");
				builder.OpenElement(98, "Button");
				builder.AddAttribute(99, "Class", "btn btn-danger");
				// A foreach variable is fresh on each pass, so each lambda captures its own row
				// and each Delete button removes that row.
				builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRowClicked(row)));
				builder.AddContent(101, "Delete");
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
			}
			// TotalRowComponent renders inside tbody after all answer rows and receives only the
			// response guid and the parent question.
			builder.OpenComponent<TotalRowComponent>(102);
			builder.AddComponentParameter(103, "FlexResponseGuid", FlexResponseGuid);
			builder.AddComponentParameter(104, "Question", Question);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(105, "\r\n            ");

			// The add button sits outside the table but inside the outer div, and its label comes
			// from ButtonText.
			builder.OpenElement(106, "Button");
			builder.AddAttribute(107, "Class", "m-1 text-center btn btn-primary");
			builder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewRowClicked));
			builder.AddContent(109, ButtonText);
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Returns true when there is no rule container or it holds no rules; otherwise every rule
		/// must evaluate true. Each rule's AdvancedRuleText is parsed against
		/// SurveyState.VariableHolder and compiled on every call, so the result reflects variable
		/// values at render time. A MissingVariableException hides the question instead of failing
		/// the render, while any other exception propagates.
		/// </summary>
		private bool IsQuestionVisible(FlexQuestion question)
		{
			if (question.VisibilityRuleContainer == null || question.VisibilityRuleContainer.VisibilityRules.Count == 0)
			{
				return true;
			}

			bool visible = true;
			foreach (VisibilityRule rule in question.VisibilityRuleContainer.VisibilityRules)
			{
				try
				{
					Func<bool> ruleCheck = new ExpressionParser(SurveyState.VariableHolder).ParseBool(rule.AdvancedRuleText).Compile();
					// Once visible is false, && skips running later rules, but each rule is still
					// parsed and compiled. Example: rules evaluating true then false leave visible
					// true, then false, so the cell is hidden.
					visible = visible && ruleCheck();
				}
				catch (MissingVariableException)
				{
					visible = false;
				}
			}
			return visible;
		}

		/// <summary>
		/// Every branch except Modal wraps its component in a td and passes the grid's
		/// ParentRowNumber, IsInDataGrid true, the row's CurrentRow as RowNumber, and
		/// ChildQuestionList. DateComponent, for one, uses that flag to skip its own label, since
		/// the column header already shows the question text. Each branch has its own block of
		/// sequence numbers.
		/// </summary>
		private void RenderCell(RenderTreeBuilder builder, AnswerRow row, FlexQuestion cellQuestion)
		{
			switch (cellQuestion.DataType)
			{
				case FlexDataTypeEnum.Bool:
					builder.OpenElement(23, "td");
					builder.OpenComponent<SingleBoolComponent>(24);
					builder.AddComponentParameter(25, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(26, "IsInDataGrid", true);
					builder.AddComponentParameter(27, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(28, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(29, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(30, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				// String and Text share StringComponent, just as Integer and Decimal share
				// NumericComponent below.
				case FlexDataTypeEnum.String:
				case FlexDataTypeEnum.Text:
					builder.OpenElement(31, "td");
					builder.OpenComponent<StringComponent>(32);
					builder.AddComponentParameter(15, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(33, "IsInDataGrid", true);
					builder.AddComponentParameter(34, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(35, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(36, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(37, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				case FlexDataTypeEnum.Money:
					builder.OpenElement(38, "td");
					builder.OpenComponent<MoneyComponent>(39);
					builder.AddComponentParameter(40, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(41, "IsInDataGrid", true);
					builder.AddComponentParameter(42, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(43, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(44, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(45, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				case FlexDataTypeEnum.Integer:
				case FlexDataTypeEnum.Decimal:
					builder.OpenElement(46, "td");
					builder.OpenComponent<NumericComponent>(47);
					builder.AddComponentParameter(48, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(49, "IsInDataGrid", true);
					builder.AddComponentParameter(50, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(51, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(52, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(53, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				case FlexDataTypeEnum.Body:
					builder.OpenElement(54, "td");
					builder.OpenComponent<BodyComponent>(55);
					builder.AddComponentParameter(56, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(57, "IsInDataGrid", true);
					builder.AddComponentParameter(58, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(59, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(60, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(61, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				case FlexDataTypeEnum.Date:
					builder.OpenElement(62, "td");
					builder.OpenComponent<DateComponent>(63);
					builder.AddComponentParameter(64, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(65, "IsInDataGrid", true);
					builder.AddComponentParameter(66, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(67, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(68, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(69, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				case FlexDataTypeEnum.Combobox:
					builder.OpenElement(70, "td");
					builder.OpenComponent<ComboboxComponent>(71);
					builder.AddComponentParameter(72, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(73, "IsInDataGrid", true);
					builder.AddComponentParameter(74, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(75, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(76, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(77, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				// Modal cells get no IsInDataGrid flag, and they also receive ModalName set to the
				// question's data name.
				case FlexDataTypeEnum.Modal:
					builder.OpenElement(78, "td");
					builder.OpenComponent<ModalComponent>(79);
					builder.AddComponentParameter(80, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(81, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(82, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(83, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(84, "Question", cellQuestion);
					builder.AddComponentParameter(85, "ModalName", cellQuestion.DataName);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				case FlexDataTypeEnum.ZipCode:
					builder.OpenElement(86, "td");
					builder.OpenComponent<ZipCodeComponent>(87);
					builder.AddComponentParameter(88, "ParentRowNumber", ParentRowNumber);
					builder.AddComponentParameter(89, "IsInDataGrid", true);
					builder.AddComponentParameter(90, "RowNumber", row.CurrentRow);
					builder.AddComponentParameter(91, "QuestionList", ChildQuestionList);
					builder.AddComponentParameter(92, "FlexResponseGuid", FlexResponseGuid);
					builder.AddComponentParameter(93, "Question", cellQuestion);
					builder.CloseComponent();
					builder.CloseElement();
					break;
				// Any unhandled data type shows an error text with the enum value in the cell
				// instead of throwing, so the row still has one cell per visible question.
				default:
					builder.OpenElement(94, "td");
					builder.AddContent(95, "Error with Type ");
					builder.AddContent(96, cellQuestion.DataType);
					builder.CloseElement();
					break;
			}
		}
	}
}
