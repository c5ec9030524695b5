using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Paged search results for vehicle check settings.
    /// </summary>
    public sealed class VehicleCheckSettingSearchResponse : SearchEntityResponse<VehicleCheckSettingHeaderDTO>
    {
    }
}
