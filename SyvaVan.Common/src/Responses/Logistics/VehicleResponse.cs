using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning a vehicle with full detail.
    /// </summary>
    public sealed class VehicleResponse : EntityResponse<VehicleFullDTO>
    {
    }
}
