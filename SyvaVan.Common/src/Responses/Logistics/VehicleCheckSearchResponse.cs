using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// One page of recorded vehicle checks, for SearchVehicleCheckHistoryRequest.
    /// </summary>
    public sealed class VehicleCheckSearchResponse : SearchEntityResponse<VehicleCheckHeaderDTO>
    {
    }
}
