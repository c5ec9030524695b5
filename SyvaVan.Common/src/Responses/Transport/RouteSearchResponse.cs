/*
 * Paged search results of route header records.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Transport
{
    public sealed class RouteSearchResponse : SearchEntityResponse<RouteHeaderDTO>
    {
    }
}
