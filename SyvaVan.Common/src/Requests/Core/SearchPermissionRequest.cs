using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Permissions
    /// </summary>
    public sealed class SearchPermissionRequest: SearchEntityRequest<PermissionFilterDTO>
    {
    }
}
