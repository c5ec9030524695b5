using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning the highest order numbers used by the vehicle checks.
    /// </summary>
    public sealed class VehicleCheckMaxOrderResponse : EntityResponse<VehicleCheckMaxOrderDTO>
    {
    }
}
