/*
 * Collects the criteria for the report of stock items whose quantity is below the minimum level:
 * item type, text codes, supplier, locations, batch reference and flags.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Report stock items with qty below minimum level
    /// </summary>
    public sealed class StockReportMinimumLevelFilterDTO : ReportFilterTransferObject
    {

        public Guid? ItemTypeId { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public string UniqueCode { get; set; }
        public string ProductCode { get; set; }
        public string GS1Code { get; set; }
        public int? MinimumStockLevel { get; set; }
        public Guid? SupplierId { get; set; }
        public bool IncludeAllStockItem { get; set; }
        public Guid? StockAreaLocationId { get; set; }
        /// <summary>
        /// SiteLocationId is a non-nullable Guid, so when unset it holds Guid.Empty rather than
        /// null, unlike the optional StockAreaLocationId above.
        /// </summary>
        public Guid SiteLocationId { get; set; }
        public string BatchRef { get; set; }
    }
}
