using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving an Permission
    /// </summary>
    public sealed class SavePermissionRequest: SaveEntityRequest<PermissionFullDTO>
    {
        
    }
}
