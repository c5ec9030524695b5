using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Applies StockChanges to every stock item in StockIdList.
    /// </summary>
    public sealed class StockBulkUpdateDTO : VersionedObject
    {
        public IList<Guid> StockIdList { get; set; }

        public StockUpdateChangesDTO StockChanges { get; set; }

        /// <summary>
        /// Stock uniqueCode/productCode is invalid 
        /// This is valid entry for Bulk update operation,
        /// User can procced Edit by selecting one(and only one) stock record
        /// Check this variable value to clear the stock unique code when update done
        /// - related to issue #20401
        /// </summary>
        public bool ProductCodeInvalid { get; set; }
    }

    // This DTO is used during Replacing Items(tblStock) through Bulk Updates 
    public sealed class ReplaceStockBulkUpdateDTO : VersionedObject
    {
        /// <summary>
        /// Property to get existing Stock Id(Items) 
        /// </summary>
        public Guid OldStockId { get; set; }

        /// <summary>
        /// Property to assign New Stock Id(Items) to replace with existing Stock Items
        /// </summary>
        public Guid NewStockId { get; set; }

        /// <summary>
        /// Containers existing Stock Id for replacing Stock in Bulk Stock Update flow
        /// </summary>
        public List<Guid> PackIds { get; set; }

        /// <summary>
        /// Holds pack version change information during item replacement
        /// </summary>
        public PackVersionChangeDTO PackVersionChange { get; set; }
    }
}
