/*
 * Filter criteria for the stock history report: date and time bounds, text matches on description
 * and codes, an item type, and lists of operators, suppliers, from and to areas, stock events and
 * three levels of store location.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportStockModuleHistoryFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public String Code { get; set; }
        public string ProductCode { get; set; }
        public string GS1Code { get; set; }
        public string BatchRef { get; set; }
        public Guid? ItemTypeId { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        /// <summary>
        /// Tick forms of TimeFrom and TimeTo, typed long, which is the same type as Int64 used
        /// elsewhere.
        /// </summary>
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        /// <summary>
        /// No constructor is declared, so every list starts null.
        /// </summary>
        public List<Guid> OperatorIds { get; set; }
        public List<Guid> SuppliersIds { get; set; }
        public List<Guid> FromAreaLocationIds { get; set; }
        public List<Guid> ToAreaLocationIds { get; set; }
        public List<StockProcessStatusEnum> StockEvents { get; set; }
        public List<Guid> StoreLocationLevel1Ids { get; set; }
        public List<Guid> StoreLocationLevel2Ids { get; set; }
        public List<Guid> StoreLocationLevel3Ids { get; set; }
        //mandatory
        public Guid? SiteLocationId { get; set; }
    }
}
