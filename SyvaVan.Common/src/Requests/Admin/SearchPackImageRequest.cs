/*
 * Search request filtered by PackImageFilterDTO, a filter SearchBulkPackImageRequest also uses.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchPackImageRequest : SearchEntityRequest<PackImageFilterDTO>
    {
    }
}
