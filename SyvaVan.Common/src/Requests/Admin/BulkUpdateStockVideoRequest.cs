using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Contains information about bulk update request Container videos 
    /// </summary>
    public sealed class BulkUpdateStockVideoRequest : SaveEntityRequest<BulkUpdateStockVideoDTO>
    {
    }
}
