/*
 * Search response of PackItemHistoryDTO rows from the Inventory transfer objects.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class PackItemHistorySearchResponse : SearchEntityResponse<PackItemHistoryDTO>
    {
    }
}
