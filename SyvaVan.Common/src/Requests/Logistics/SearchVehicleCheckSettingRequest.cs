using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for searching Vehicle Check Setting
    /// </summary>
    public sealed class SearchVehicleCheckSettingRequest : SearchEntityRequest<VehicleCheckSettingFilterDTO>
    {
    }
}
