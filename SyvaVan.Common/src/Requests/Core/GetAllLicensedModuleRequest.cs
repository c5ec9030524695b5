using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all licensed modules
    /// </summary>
    public sealed class GetAllLicensedModuleRequest : GetEntityListRequest { }
}
