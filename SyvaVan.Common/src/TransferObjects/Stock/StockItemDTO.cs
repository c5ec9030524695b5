using Agatha.Common;
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Base class for stock_item summary, listings and full
    /// </summary>
    public abstract class StockItemDTO : VersionedObject
    {
        #region General

        /// <summary>Stock Type</summary>
        public string StockTypeName { get; set; }

        /// <summary>Description</summary>
        public string Description { get; set; }

        /// <summary>Global Trade Number 2</summary>
        public string ProductCode { get; set; }

        /// <summary>GS1</summary>
        public string GS1 { get; set; }

        /// <summary>Manufacturer name</summary>
        public string ManufacturerName { get; set; }

        /// <summary>Supplier name</summary>
        public string SupplierName { get; set; }

        /// <summary>Supplier Stock Keeping Unit</summary>
        public string SupplierSKU { get; set; }

        /// <summary>Stock Quantity</summary>
        public int CaseQuantity { get; set; }
        #endregion

        #region Costs
        

        #endregion

        /// <summary>Contains current site configurations for the stock item</summary>
        public StockItemSiteDTO StockItemSite { get; set; }
    }
}
