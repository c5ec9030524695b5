/*
 * Search response whose result rows are PackImageHeaderDTO items from the Inventory transfer
 * objects.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class BulkPackImageSearchResponse : SearchEntityResponse<PackImageHeaderDTO>
    {
    }
}
