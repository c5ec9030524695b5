/*
 * Single-entity response carrying a PackVideoDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetVideoResponse : EntityResponse<PackVideoDTO>
    {
    }
}
