using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for searching routes
    /// </summary>
    public sealed class SearchRouteRequest : SearchEntityRequest<RouteFilterDTO> 
    {        
    }
}
