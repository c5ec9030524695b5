/*
 * Single-entity response carrying a PackImageDTO from the Inventory transfer objects.
 */
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetPackImageResponse : EntityResponse<PackImageDTO>
    {
    }
}
