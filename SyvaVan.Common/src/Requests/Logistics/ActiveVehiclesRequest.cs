using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for getting active Vehicles
    /// </summary>    
    public sealed class ActiveVehiclesRequest : SearchEntityRequest<ActiveVehicleFilterDTO>
    {
    }
}
