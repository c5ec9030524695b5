/*
 * Carries one pack or item attached to a theatre patient record: when and by whom it was added,
 * patient item and stock flags, active state, history details, codes, lot, quantity, supplier,
 * cost and notes.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientPackDTO : TransferObject
    {
        public DateTime AddedDate { get; set; }
        public string AddedOperatorName { get; set; }
        public bool IsPatientItem { get; set; }
        public bool IsPatientStock { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The class does not require the last history operator and comment to be set when
        /// HasHistory is true.
        /// </summary>
        public bool HasHistory { get; set; }
        public string LastPatientItemHistoryCreatedByOperator { get; set; }
        public string LastPatientItemHistoryComment { get; set; }
        public string Type { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string LotBatch { get; set; }
        public int Quantity { get; set; }
        public String SupplierName { get; set; }
        /// <summary>
        /// Cost is a nullable decimal here, unlike the cost on the use item rows, so a missing cost
        /// stays distinct from zero.
        /// </summary>
        public decimal? Cost { get; set; }
        public string NoteText { get; set; }
        public string Comment { get; set; }
        public String BatchReference { get; set; }
    }
}
