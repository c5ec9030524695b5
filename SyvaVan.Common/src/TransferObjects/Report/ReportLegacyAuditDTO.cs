/*
 * Carries one row of the legacy audit report, mostly as text: LotNumber, Time, Machine and Cycle
 * are strings, Quantity is a nullable int that may be absent, and Date is a DateTime.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportLegacyAuditDTO : TransferObject
    {
        public string Code { get; set; }
        public string UserCode { get; set; }
        public string Description { get; set; }
        public string LotNumber { get; set; }
        public int? Quantity { get; set; }
        public string Operator { get; set; }
        public DateTime Date { get; set; }
        public string Time { get; set; }
        public string ItemTypeCode { get; set; }
        public string ItemType { get; set; }
        public string Category { get; set; }
        public string Position { get; set; }
        public string Machine { get; set; }
        public string Cycle { get; set; }
    }
}
