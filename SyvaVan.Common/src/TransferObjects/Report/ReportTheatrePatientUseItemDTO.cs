/*
 * Describes one item used on a patient record: when and by whom it was added, type, codes,
 * description, lot or batch, a non-nullable decimal cost, active flag and quantity.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientUseItemDTO : TransferObject
    {
        public DateTime AddedDate { get; set; }
        public string AddedOperatorName { get; set; }
        public bool IsPatientItem { get; set; }
        public string Type { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string LotBatch { get; set; }
        public decimal Cost { get; set; }
        public bool IsActive { get; set; }
        public int Quantity { get; set; }
    }
}
