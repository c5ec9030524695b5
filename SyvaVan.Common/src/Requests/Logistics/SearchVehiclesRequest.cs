using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for searching Vehicles
    /// </summary>
    public sealed class SearchVehiclesRequest : SearchEntityRequest<VehicleFilterDTO> 
    {        
    }
}
