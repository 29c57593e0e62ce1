/*
 * Renders a date question as a BlazorStrap date input showing selectedDate, sends changes to
 * OnDateChangedAsync, and shows ErrorMessage while IsValid is false. Outside a data grid it first
 * draws a label from QuestionText or raw QuestionHtml, each followed by the tooltip icon and video
 * button from RenderTooltip. When the tooltip is a video, a VideoModal is rendered after the
 * field.
 */
using BlazorStrap;
using BlazorStrap.V5;
using Blazored.Modal;
using Blazored.Modal.Services;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;

namespace TorbeLia.Components
{
	public class DateComponent : DateComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (!Visible)
			{
				return;
			}

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", Width + " mb-2");
			if (!IsInDataGrid)
			{
				if (string.IsNullOrWhiteSpace(QuestionHtml))
				{
					builder.OpenElement(2, "label");
					builder.AddAttribute(3, "class", "form-label");
					builder.AddContent(4, QuestionText);
					builder.AddMarkupContent(5, " \r\n                    ");
					builder.AddContent(6, RequiredMark);
					// The bases 7 and 12 here, and 19 and 24 in the other branch, give
					// non-overlapping ranges: the tooltip icon uses 7 to 11 and the video button
					// 12 to 16.
					RenderTooltip(builder, 7, 12);
					builder.CloseElement();
				}
				else
				{
					builder.OpenElement(17, "p");
					// Casting to MarkupString renders QuestionHtml as HTML rather than encoded
					// text.
					builder.AddContent(18, (MarkupString)QuestionHtml);
					RenderTooltip(builder, 19, 24);
					builder.CloseElement();
				}
			}

			builder.OpenComponent<BSInput<DateTime?>>(29);
			builder.AddComponentParameter(30, "InputType", InputType.Date);
			builder.AddComponentParameter(31, "Value", selectedDate);
			builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, OnDateChangedAsync));
			builder.CloseComponent();
			if (!IsValid)
			{
				builder.OpenElement(33, "p");
				builder.AddAttribute(34, "class", "text-danger");
				builder.AddContent(35, ErrorMessage);
				builder.CloseElement();
			}
			builder.CloseElement();

			if (IsTooltipVideo)
			{
				builder.OpenComponent<VideoModal>(36);
				builder.AddComponentParameter(37, "Question", Question);
				builder.AddComponentParameter(37, "FlexResponseGuid", FlexResponseGuid);
				// Blazor assigns the captured reference only after this render completes, so
				// VideoModal is unset until the first render with a video tooltip has finished.
				builder.AddComponentReferenceCapture(38, value => VideoModal = (VideoModal)value);
				builder.CloseComponent();
			}
		}

		private void RenderTooltip(RenderTreeBuilder builder, int tooltipSequence, int videoSequence)
		{
			if (!string.IsNullOrWhiteSpace(Question.ToolTip))
			{
				builder.OpenElement(tooltipSequence, "i");
				builder.AddAttribute(tooltipSequence + 1, "class", "tooltip-icon fa fa-question-circle");
				builder.AddAttribute(tooltipSequence + 2, "data-bs-toggle", "tooltip");
				builder.AddAttribute(tooltipSequence + 3, "data-bs-placement", "top");
				builder.AddAttribute(tooltipSequence + 4, "title", Question.ToolTip);
				builder.CloseElement();
			}
			if (IsTooltipVideo)
			{
				builder.OpenComponent<BSButton>(videoSequence);
				builder.AddComponentParameter(videoSequence + 1, "Class", "btn p-0");
				builder.AddComponentParameter(videoSequence + 2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowVideoModal()));
				// The icon is written by the fragment's own builder, so videoSequence + 4 numbers
				// a frame inside that child content.
				builder.AddAttribute(videoSequence + 3, "ChildContent", (RenderFragment)(content =>
				{
					content.AddMarkupContent(videoSequence + 4, "<i class=\"fa fa-video-camera\"></i>");
				}));
				builder.CloseComponent();
			}
		}
	}
}
