using System;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Stock
{
    //=========================================================================
    /// <summary>
    /// TransferStockItemDTO.
    /// </summary>
    //=========================================================================
    public class TransferStockItemDTO : TransferObject
    {
        /// <summary>Stock id</summary>
        public Guid StockId { get; set; }

        /// <summary>Stock description</summary>
        public string StockDescription { get; set; }

        /// <summary>Receive stock id</summary>
        public Guid ReceiveStockId { get; set; }

        /// <summary>Batch Reference</summary>
        public string BatchReference { get; set; }

        /// <summary>From Store Location Id</summary>
        public Guid FromStoreLocationId { get; set; }


        /// <summary>
        /// Display name for FromStoreLocationId; nothing here keeps the two in step.
        /// </summary>
        public string FromStoreLocation { get; set; }

        /// <summary>from stock area location id</summary>
        public Guid FromStockAreaLocationId { get; set; }

        /// <summary>To store location id</summary>
        public Guid ToStoreLocationId { get; set; }

        /// <summary>To area location id</summary>
        public Guid ToStockAreaLocationId { get; set; }

        /// <summary>Quantity on a receive record</summary>
        public int Quantity { get; set; }

        /// <summary>remaining quantity on a receive record</summary>
        public int RemainingQuantity { get; set; }
    }
}
