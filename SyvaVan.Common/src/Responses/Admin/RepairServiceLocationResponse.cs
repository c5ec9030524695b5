/*
 * Single-entity response typed to RepairServiceLocationFullDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class RepairServiceLocationResponse : EntityResponse<RepairServiceLocationFullDTO>
    {
    }
}
