using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving a ChangePassword
    /// </summary>
    public sealed class SavePasswordForChangeRequest: SaveEntityRequest<ChangePasswordDTO>
    {
        
    }
}
