/*
 * Exposes the tank coverage considerations model as a parameter for the second section and adds no
 * behavior beyond ZenvotraComponentBase.
 */
using ApiTools;
using FluentValidation;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace TorbeLia.Components
{
    public class TankCoverageConsiderationsSectionTwoBase : ZenvotraComponentBase
    {        
        [Parameter]
        public KatoTankCoverageConsiderationsModel? Model { get; set; }
    }
}
