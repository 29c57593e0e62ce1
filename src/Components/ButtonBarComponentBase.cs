/*
 * Takes the question's child questions as buttons, or an empty list when there is none, and sets
 * width and visibility before base initialization runs.
 */
using FlexLibrary;

namespace TorbeLia.Components;

public class ButtonBarComponentBase : DataTypeComponent
{
    public List<FlexQuestion> Buttons { get; set; } = [];

    protected override async Task OnInitializedAsync()
    {
        Buttons = Question?.ChildQuestions ?? [];
        DetermineWidth();
        DetermineVisibility();
        await base.OnInitializedAsync();
    }
}
