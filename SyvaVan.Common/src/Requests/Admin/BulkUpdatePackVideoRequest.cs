using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Contains information about bulk update request packs videos 
    /// </summary>
    public sealed class BulkUpdatePackVideoRequest : SaveEntityRequest<BulkUpdatePackVideoDTO>
    {
    }
}
