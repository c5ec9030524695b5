/*
 * One per-lookup total row inside a despatch production summary. It identifies the lookup by id,
 * type, optional name enum and description, and carries the quantity, cost, item total, complexity
 * rating, and instrument and component counts.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchProductionSummaryTypeDTO : TransferObject
    {
        #region Properties

        public Guid LookupId { get; set; }
        public LookupTypeEnum LookupType { get; set; }
        /// <summary>
        /// The only Nullable&lt;T&gt; member, left null when no LookupNameEnum is set.
        /// </summary>
        public Nullable<LookupNameEnum> LookupName { get; set; }
        public String LookupDescription { get; set; }
        public Int64 Quantity { get; set; }
        public Decimal Cost { get; set; }
        public Int64 TotalItem { get; set; }
        public Int32 ComplexityRating { get; set; }
        public Int32 TotalInstruments { get; set; }
        public Int32 TotalComponents { get; set; }

        #endregion Properties
    }
}
