using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all non conforming modules
    /// </summary>
    public sealed class GetNonConformModuleRequest : GetEntityListRequest { }
}
