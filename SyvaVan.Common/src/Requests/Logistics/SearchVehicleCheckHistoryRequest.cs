using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for searching Vehicle Checks History
    /// </summary>
    public sealed class SearchVehicleCheckHistoryRequest : SearchEntityRequest<VehicleCheckFilterDTO>
    {
    }
}
