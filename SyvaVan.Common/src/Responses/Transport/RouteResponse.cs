/*
 * Returns one full route record in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Transport
{
    public sealed class RouteResponse : EntityResponse<RouteFullDTO>
    {
    }
}
