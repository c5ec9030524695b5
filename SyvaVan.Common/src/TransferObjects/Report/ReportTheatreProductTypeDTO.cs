/*
 * One row of the theatre product type report: when a product was used, its type, name, barcode,
 * lot and supplier details, the theatre record reference, the quantity used and the cost.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "ReportTheatreProductType" report.
    /// </summary>
    public class ReportTheatreProductTypeDTO : TransferObject
    {
        public DateTime DateTimeOfUse { get; set; }
        public String ProductType { get; set; }
        public String Product { get; set; }
        public String BarCode { get; set; }
        public String TheatreRecordReference { get; set; }
        public String Lot { get; set; }
        public Int32 Quantity { get; set; }
        public String Supplier { get; set; }
        public String SupplierSKU { get; set; }
        /// <summary>
        /// Being decimal, the cost is kept exact, unlike a float or double value.
        /// </summary>
        public decimal Cost { get; set; }
    }
}
