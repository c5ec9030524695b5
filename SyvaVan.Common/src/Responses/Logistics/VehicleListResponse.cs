using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Unpaged list of vehicles as lookup items.
    /// </summary>
    public sealed class VehicleListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
