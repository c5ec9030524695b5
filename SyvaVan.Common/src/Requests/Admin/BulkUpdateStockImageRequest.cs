using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Contains information about bulk update request Container images 
    /// </summary>
    public sealed class BulkUpdateStockImageRequest : SaveEntityRequest<BulkUpdateStockImageDTO>
    {
    }
}
