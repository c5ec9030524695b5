/*
 * SaveEntityRequest specialised to WashAreaScopeCheckDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveScopeCheckRequest : SaveEntityRequest<WashAreaScopeCheckDTO>
    {
    }
}
