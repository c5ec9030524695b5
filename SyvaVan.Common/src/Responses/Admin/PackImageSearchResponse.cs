/*
 * Search response whose rows are full PackImageDTO items rather than header items.
 */
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class PackImageSearchResponse : SearchEntityResponse<PackImageDTO>
    {     
    }
}
