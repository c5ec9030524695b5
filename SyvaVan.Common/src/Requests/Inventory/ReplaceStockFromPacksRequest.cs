using System;
using System.Collections;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for removing a pack item
    /// </summary>
    public sealed class ReplaceStockFromPacksRequest : CustomRequest
    {
        /// <summary>
        /// Quantity of item to replace (take from current managed instance should be only field to populate this one, packIdList should be null
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Replacement Quantity for pack, can be different from managed instance when needed
        /// </summary>
        public int ReplaceQuantity { get; set; }

        /// <summary>
        /// Preserve quantity of item on pack when switching out
        /// </summary>
        public bool PreserveQuantity { get; set; }

        /// <summary>
        /// old stock id to remove from packs
        /// </summary>
        public Guid OldStockId { get; set; }

        /// <summary>
        /// New stock id to replace it in the packs
        /// </summary>
        public Guid NewStockId { get; set; }

        /// <summary>
        /// The packs to remove the item from
        /// </summary>
        public IList<Guid> PackIdList { get; set; }

        /// <summary>
        /// Pack Version Change details
        /// </summary>
        public PackVersionChangeDTO PackVersionChange { get; set; }
    }
}
