/*
 * Confirmation modal for deleting a facility row. Cancel just closes the modal. DeleteFacility
 * asks the question's data-type component to delete the answer at RowNumber, then reloads the page
 * on page 3.
 */
using Blazored.Modal;
using FlexLibrary;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorbeLia.Shared;

namespace TorbeLia.Components;

public class DeleteFacilityComponentBase : ZenvotraComponentBase
{
    [Parameter]
    public DataTypeComponent DataTypeComponent { get; set; }

    [Parameter]
    public int RowNumber { get; set; }

    [Parameter]
    public int ParentRowNumber { get; set; }

    [Parameter]
    public FlexQuestion Question { get; set; }

    [CascadingParameter]
    public BlazoredModalInstance BlazoredModal { get; set; }

    public async Task Cancel()
    {
        await BlazoredModal.CloseAsync();
    }

    public async Task DeleteFacility()
    {
        await DataTypeComponent.DeleteRow(RowNumber, ParentRowNumber, Question, null);
        // Setting rowNumber to null removes that query parameter. Passing true forces a full page
        // load, so the page is rebuilt from the server instead of from in-memory state.
        NavManager.NavigateTo(NavManager.GetUriWithQueryParameters(new Dictionary<string, object>()
        {
            { "pageNumber", 3 },
            { "rowNumber", null},
        }), true);
        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
}
