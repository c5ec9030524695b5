/*
 * Searches with PackImageFilterDTO, the same filter SearchPackImageRequest uses, so only the type
 * differs.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchBulkPackImageRequest : SearchEntityRequest<PackImageFilterDTO>
    {
    }
}
