/*
 * Filter criteria for the theatre product type report: date and time bounds, record reference,
 * product, barcode and lot text, product type, supplier and theatre lists, and display options.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreProductTypeFilterDTO : ReportFilterTransferObject
    {
        /// <summary>
        /// Creates the product type and supplier lists empty, so they start non-null, but leaves
        /// TheatreIds null until it is set.
        /// </summary>
        public ReportTheatreProductTypeFilterDTO()
            : base()
        {
            ProductTypeIds = new List<Guid>();
            SupplierIds = new List<Guid>();
        }

        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public Int64? TimeFromTicks { get; set; }
        public Int64? TimeToTicks { get; set; }
        public String TheatreRecordReference { get; set; }
        public List<Guid> ProductTypeIds { get; set; }
        public String Product { get; set; }
        public String BarCode { get; set; }
        public String Lot { get; set; }
        public List<Guid> SupplierIds { get; set; }
        public String DisplayType { get; set; }
        public Boolean DisplayDetails { get; set; }
        public List<Guid> TheatreIds { get; set; }
    }
}
