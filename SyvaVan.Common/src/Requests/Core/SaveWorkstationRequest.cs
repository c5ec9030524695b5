using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving a Workstation
    /// </summary>
    public sealed class SaveWorkstationRequest: SaveEntityRequest<WorkstationFullDTO>
    {
        
    }
}
