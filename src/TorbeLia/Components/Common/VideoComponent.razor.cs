using Radzen.Blazor;
using Radzen;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Credit;
using Newtonsoft.Json;

namespace TorbeLia.Components
{
    public partial class VideoComponent
    {

    }
}
