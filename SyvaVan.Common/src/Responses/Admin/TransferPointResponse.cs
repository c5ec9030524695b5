/*
 * Single-entity response typed to TransferPointFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TransferPointResponse : EntityResponse<TransferPointFullDTO>
    {
    }
}
