using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Paged search results for vehicles.
    /// </summary>
    public sealed class VehicleSearchResponse : SearchEntityResponse<VehicleHeaderDTO>
    {
    }
}
