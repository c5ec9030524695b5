using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all currently active modules
    /// </summary>
    public sealed class GetAllActiveModuleRequest : GetEntityListRequest { }
}
