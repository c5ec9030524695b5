/*
 * Single-entity response typed to NonConformanceMediaWithStreamDTO, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetNonConformanceMediaFileResponse : EntityResponse<NonConformanceMediaWithStreamDTO>
    {
    }
}
