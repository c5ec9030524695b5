using Agatha.Common;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request to get a route
    /// </summary>
    public sealed class GetRouteRequest : GetEntityRequest 
    { 
    
    }
}
