using System.Net.Http;
using ZenvotraTools.StringUtilities;
using ZenvotraApi.Shared;
using TorbeLia.Models;
using TorbeLia.Services.Interfaces;

namespace TorbeLia.Managers
{
    /// <summary>
    /// Unlike the other managers, it takes no HttpClient or UserAuth, so it can be built with no
    /// injected services.
    /// </summary>
    public class DummyManager : ManagerBase
    {
        // Add HttpClient or Other Global objects you want to make available to methods here in your constructor
        public DummyManager()
        {
            // Empty Constructor because it is not always required
        }

        /// <summary>
        /// This method does nothing. It exists because the DI process will not register the assembly
        /// unless something inside the assembly is called. Use the injected ManageConfig to 
        /// access the InitializeManagers method to trigger the DI loading process.
        /// Call this method in your InitializeAsync from any page you need managers.
        /// </summary>
        public int InitializeManagers()
        {
            // Callers depend on the call being made, not on the value returned.
            return 5;
        }
    }
}
