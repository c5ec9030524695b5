using SyvaVan.Common.TransferObjects.Inventory;
using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a stock catalogue
    /// </summary>
    public sealed class SaveStockRequest : SaveEntityRequest<StockFullDTO> 
    {
        /// <summary>
        /// Site being used.
        /// </summary>
        public Guid CurrentSiteId { get; set; }
    }
}
