using Agatha.Common;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request to get a Vehicle
    /// </summary>
    public sealed class GetVehicleRequest : GetEntityRequest 
    { 
    
    }
}
