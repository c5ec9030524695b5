using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning a recorded vehicle check with full detail.
    /// </summary>
    public sealed class VehicleCheckResponse : EntityResponse<VehicleCheckFullDTO>
    {
    }
}
