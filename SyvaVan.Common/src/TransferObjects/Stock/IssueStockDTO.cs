/*
 * Holds one stock line of a stock issue: the stock's id, code and names, and the delivery, extra,
 * consumable, labour and VAT amounts as decimals. It also carries the quantity required, batch and
 * dates, and the store locations the stock can be drawn from.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of IssueStockDTO.
    /// </summary>
    public class IssueStockDTO : VersionedObject
    {
        public Guid StockId { get; set; }
        public string UniqueCode { get; set; }
        public string StockDescription { get; set; }
        public string ManufacturerName { get; set; }
        public string SupplierName { get; set; }
        public decimal DeliveryCharge { get; set; }
        public decimal ExtraCharge { get; set; }
        public decimal ConsumableCharge { get; set; }
        public decimal Labour { get; set; }
        public decimal VAT { get; set; }
        /// <summary>
        /// QuantityRequired is the value that StockIssueFullDTO.TotalQuantity sums across an
        /// issue's lines.
        /// </summary>
        public int QuantityRequired { get; set; }
        public string BatchCode { get; set; }
        /// <summary>
        /// ProductionDate and ExpiryDate are virtual and nullable, so a subclass may override them
        /// and either may be absent.
        /// </summary>
        public virtual DateTime? ProductionDate { get; set; }
        public virtual DateTime? ExpiryDate { get; set; }
        public DateTime CreationDate { get; set; }

        /// <summary>Shelf Life</summary>
        public int? ShelfLife { get; set; }

        /// <summary>Store Locations</summary>
        public List<IssueStockStoreLocationDTO> StoreLocations { get; set; }
    }
}
