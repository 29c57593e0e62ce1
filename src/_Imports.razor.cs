/*
 * Turns the shared using list into a component class whose render tree is empty.
 */
using BlazorStrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using ZenvotraApi.Shared.Auth;
using TorbeLia.Services.Interfaces;
using TorbeLia.Helpers;
using TorbeLia.Components;
using FlexLibrary.Models;
using Radzen;
using Radzen.Blazor;
using ZenvotraApi.Shared;
using System.Net.Http;
using ZenvotraApi.Shared.ApiClientBase.Interfaces;

namespace TorbeLia
{
    /// <summary>
    /// Draws nothing, because BuildRenderTree adds no content.
    /// </summary>
    public class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
