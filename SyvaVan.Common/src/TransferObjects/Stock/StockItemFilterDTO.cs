using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    //=========================================================================
    /// <summary>
    /// Description of StockItemFilterDTO.
    /// </summary>
    //=========================================================================
    public sealed class StockItemFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        /// <summary>Include Inactive Stock</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Stock Item Type</summary>
        public Guid? ItemTypeId { get; set; }

        /// <summary>Stock item description</summary>
        public string Description { get; set; }

        /// <summary>Stock item unique code</summary>
        public string UniqueCode { get; set; }

        /// <summary>Include only stock items with no product codes</summary>
        public bool NoProductCode { get; set; }

        /// <summary>Stock item GS1 Code</summary>
        public string GS1Code { get; set; }

        /// <summary>Stock item minimum level</summary>
        public int? MinimumStockLevel { get; set; }

        /// <summary>Stock item unit factor</summary>
        public int? UnitFactor { get; set; }

        /// <summary>Stock item unit factor filter type</summary>
        public StockFilterTypeEnum UnitFactorFilterType { get; set; }


        /// <summary>Stock site cost price</summary>
        public int? CostPrice { get; set; }

        /// <summary>Stock site cost price filter type</summary>
        public StockFilterTypeEnum CostPriceFilterType { get; set; }

        /// <summary>Manufacturer Id</summary>
        public Guid? ManufactuerId { get; set; }

        /// <summary>Supplier Id</summary>
        public Guid? SupplierId { get; set; }
        
        /// <summary>Stock Site Location</summary>
        public Guid StockSiteLocationId { get; set; }

        /// <summary>Include zero cost stock</summary>
        public bool IncludeZeroCost { get; set; }

        /// <summary>Cost adjustment type</summary>
        public CostAdjustmentTypeEnum AdjustmentType { get; set; }

        #region Advanced Search

        /// <summary>Stock Ids filter</summary>
        public List<Guid> StockIds { get; set; }

        #endregion
    }
}
