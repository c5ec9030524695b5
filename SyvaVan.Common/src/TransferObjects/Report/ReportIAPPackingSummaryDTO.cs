/*
 * Carries one row of the IAP packing summary: the pack's Id and codes, its description, a total
 * quantity, and the item type, transfer point, speciality and category already held as strings.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportIAPPackingSummaryDTO : TransferObject
    {
        public Guid PackId { get; set; }

        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public int TotalQuantity { get; set; }
        public string ItemType { get; set; }
        public string TransferPoint { get; set; }
        public string Speciality { get; set; }
        public string PackCategory { get; set; }
    }
}
