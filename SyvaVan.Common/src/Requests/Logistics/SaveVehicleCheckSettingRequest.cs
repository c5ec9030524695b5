using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for saving a VehicleCheckSetting
    /// </summary>
    public sealed class SaveVehicleCheckSettingRequest : SaveEntityRequest<VehicleCheckSettingFullDTO>
    {
    }
}
