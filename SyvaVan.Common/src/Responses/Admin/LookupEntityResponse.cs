/*
 * Single-entity response typed to LookupFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class LookupEntityResponse : EntityResponse<LookupFullDTO>
    {
    }
}
