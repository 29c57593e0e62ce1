#pragma warning disable 1591

namespace TorbeLia.Components
{
    public partial class TankCoverageConsiderationsSectionOne
    {
    }
}
#pragma warning restore 1591
