using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to save a repair service location
    /// </summary>
    public sealed class SaveRepairServiceLocationRequest : SaveEntityRequest<RepairServiceLocationFullDTO>
    {
    }
}
