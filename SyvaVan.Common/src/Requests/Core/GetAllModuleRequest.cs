using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all modules
    /// </summary>
    public sealed class GetAllModuleRequest : GetEntityListRequest { }
}
