/*
 * Header view of a stock item that adds a unique code, creation date, optional shelf life, batch
 * reference and quantity to the base stock item fields. Clone gives a copy.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockItemHeaderDTO.
    /// </summary>
    public sealed class StockItemHeaderDTO : StockItemDTO
    {
        /// <summary>Stock Unique Code</summary>
        public string UniqueCode { get; set; }		

        /// <summary>Creation Date</summary>
        public DateTime CreationDate { get; set; }

        /// <summary>Shelf Life</summary>
        public int? ShelfLife { get; set; }

        /// <summary>Batch Reference</summary>
        public string BatchReference { get; set; }

        /// <summary>Quantity</summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Returns Object, so callers cast the result. It copies Id and ten named properties; base
        /// members not listed here, such as ManufacturerName, SupplierName, SupplierSKU and
        /// StockItemSite, stay null in the copy.
        /// </summary>
        public Object Clone()
        {
            return new StockItemHeaderDTO
            {
                Id = this.Id,
                UniqueCode = this.UniqueCode,
                CreationDate = this.CreationDate,
                ShelfLife = this.ShelfLife,
                CaseQuantity = this.CaseQuantity,
                BatchReference = this.BatchReference,
                StockTypeName = this.StockTypeName,
                Description = this.Description,
                ProductCode = this.ProductCode,
                GS1 = this.GS1,
                Quantity = this.Quantity
            };

        }

    }
}
