/*
 * Single-entity response typed to NonConformanceMediaFilesDTO, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class NonConformanceMediaResponse : EntityResponse<NonConformanceMediaFilesDTO>
    {
    }
}
