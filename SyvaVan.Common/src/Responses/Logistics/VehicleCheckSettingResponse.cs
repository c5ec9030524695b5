using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply returning a vehicle check setting with full detail.
    /// </summary>
    public sealed class VehicleCheckSettingResponse : EntityResponse<VehicleCheckSettingFullDTO>
    {
    }
}
