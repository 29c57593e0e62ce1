/*
 * On initialization, replaces the QuestionText parameter with two fixed document labels, so any
 * value passed in is overwritten. OnChanged accepts form field changes and does nothing with them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorbeLia.Shared;

namespace TorbeLia.Components;

public class DocumentComponentBase : ZenvotraComponentBase
{
    [Parameter]
    public List<string> QuestionText { get; set; }

    protected override async Task OnInitializedAsync()
    {
        GetDefaults();
        await base.OnInitializedAsync();
    }

    private void GetDefaults()
    {
        QuestionText = ["Complete Application", "Expiring Policy(if current coverage in place)"];
    }

    public Task OnChanged(FieldChangedEventArgs e)
    {
        return Task.CompletedTask;
    }
}
