/*
 * Returns one wash area scope check object in Entity.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ScopeCheckResponse : EntityResponse<WashAreaScopeCheckDTO>
    {
    }
}
