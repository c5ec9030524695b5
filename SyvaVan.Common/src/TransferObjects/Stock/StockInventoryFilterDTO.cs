using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    //=========================================================================
    /// <summary>
    /// StockInventoryFilterDTO.
    /// </summary>
    //=========================================================================
    public sealed class StockInventoryFilterDTO : FilterTransferObject
    {


        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        /// <summary>Include Inactive Stock</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Stock item description</summary>
        public string Description { get; set; }

        /// <summary>Stock item unique code</summary>
        public string UniqueCode { get; set; }

        /// <summary>site location id</summary>
        public Guid SiteLocationId { get; set; }

        /// <summary>Area location else SSD</summary>
        public Guid? StockAreaLocationId { get; set; }

        /// <summary>Stock level</summary>
        public int? StockLevel { get; set; }

        /// <summary>Stock level filter type</summary>
        public StockFilterTypeEnum StockLevelFilterType { get; set; }

        /// <summary>Reorder Required only </summary>
        public bool ReorderRequiredOnly { get; set; }

        /// <summary>include all stock item</summary>
        public bool IncludeAllStockItem { get; set; }

        /// <summary>Include Stock Items for SSD and all Areas</summary>
        public bool IncludeForWholeSite { get; set; }

        /// <summary>GS1 Code</summary>
        public string GS1Code { get; set; }

        /// <summary>Quickfind search</summary>
        public string QuickFind { get; set; }

        #region Advanced Search

        /// <summary>Store location ids</summary>
        public List<Guid> StoreLocationIds { get; set; }

        /// <summary>Manufacturer ids</summary>
        public List<Guid> ManufacturerIds { get; set; }

        /// <summary>Supplier ids</summary>
        public List<Guid> SupplierIds { get; set; }

        /// <summary>iITEM type ids</summary>
        public List<Guid> ItemTypeIds { get; set; }

        #endregion
    }
}
