using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning the vehicle check type made by duplicating another.
    /// </summary>
    public sealed class VehicleCheckTypeDuplicateResponse : EntityResponse<LookupHeaderDTO>
    {
    }
}
