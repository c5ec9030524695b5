/*
 * Carries one production record for an operator: the pack, its quantities and missing counts, the
 * operator and area, and a complexity rating and float PackSMV.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportOperatorProductionDTO : TransferObject
    {
        public DateTime Date { get; set; }
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public string ItemType { get; set; }
        public string LotNumber { get; set; }
        public int Quantity { get; set; }
        public int ItemQty { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// The instrument and component counts are nullable, so a row can omit them, whereas
        /// Quantity and ItemQty always hold a number.
        /// </summary>
        public int? InstrumentQty { get; set; }
        public int? ComponentQty { get; set; }
        public int? InstrumentMissingQty { get; set; }
        public int? ComponentMissingQty { get; set; }
        public string OperatorName { get; set; }
        public Guid OperatorId { get; set; }
        public string AreaName { get; set; }
        public int AreaDisplayOrder { get; set; }
        public int ComplexityRating { get; set; }
        public float PackSMV { get; set; }
    }
}
