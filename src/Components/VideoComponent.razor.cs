using Radzen.Blazor;
using Radzen;
using ZenvotraApi.Shared;
using Newtonsoft.Json;

namespace TorbeLia.Components
{
    public partial class VideoComponent
    {

    }
}
