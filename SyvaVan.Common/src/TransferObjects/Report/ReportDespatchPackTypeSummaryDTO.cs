/*
 * Carries one row of a despatch pack-type summary: a date, a pack-type name with its
 * LookupNameEnum item type, and two long counts, Total and OtherTotal.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchPackTypeSummaryDTO : TransferObject
    {
        public DateTime Date { get; set; }
        public long Total { get; set; }
        public long OtherTotal { get; set; }
        public string PackTypeName { get; set; }
        public LookupNameEnum PackItemType { get; set; }
    }
}
