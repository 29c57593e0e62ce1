#pragma warning disable 1591

using BlazorStrap.V5;

namespace TorbeLia.Components
{
    public partial class SingleBoolComponent
    {
    }
}
#pragma warning restore 1591
