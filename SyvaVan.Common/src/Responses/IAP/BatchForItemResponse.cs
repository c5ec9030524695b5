/*
 * List response of LotItemBatchDTO items from the Inventory transfer objects.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class BatchForItemResponse : EntityListResponse<LotItemBatchDTO>
    {   
    }
}
