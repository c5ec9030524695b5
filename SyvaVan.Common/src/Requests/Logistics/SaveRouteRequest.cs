using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for saving a route
    /// </summary>
    public sealed class SaveRouteRequest : SaveEntityRequest<RouteFullDTO>
    {
    }
}
