using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Modules
    /// </summary>
    public sealed class SearchModuleRequest : SearchEntityRequest<ModuleFilterDTO>
    {
    }
}
