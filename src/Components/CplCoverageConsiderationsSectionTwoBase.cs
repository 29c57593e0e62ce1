/*
 * Component base for the second Cpl coverage considerations section, receiving its whole model as
 * a parameter.
 */
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;

namespace TorbeLia.Components
{
    public class CplCoverageConsiderationsSectionTwoBase : TorbeLia.Shared.ZenvotraComponentBase
    {
        [Parameter]
        public KatoCplCoverageConsiderationsModel Model { get; set; }
    }
}
