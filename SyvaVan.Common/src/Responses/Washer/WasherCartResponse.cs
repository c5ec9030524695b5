/*
 * Returns one full washer cart record in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherCartResponse : EntityResponse<WasherCartFullDTO>
    {
    }
}
