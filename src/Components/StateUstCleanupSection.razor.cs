/*
 * Exposes one Blazor parameter holding a tank risk management model and suppresses documentation
 * warning 1591.
 */
#pragma warning disable 1591

using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared.Kato;

namespace TorbeLia.Components
{
    public partial class StateUstCleanupSection
    {
        [Parameter]
        public KatoTankRiskManagementModel KatoTankRiskManagement { get; set; }
    }
}
#pragma warning restore 1591
