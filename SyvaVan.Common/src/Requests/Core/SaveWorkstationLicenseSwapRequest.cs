using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving a Workstation License Swap
    /// </summary>
    public sealed class SaveWorkstationLicenseSwapRequest: SaveEntityRequest<WorkstationLicenseSwapDTO>
    {
        
    }
}
