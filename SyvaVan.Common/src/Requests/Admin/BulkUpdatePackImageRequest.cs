using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Contains information about bulk update request packs images 
    /// </summary>
    public sealed class BulkUpdatePackImageRequest : SaveEntityRequest<BulkUpdatePackImageDTO>
    {       
    }
}
