/*
 * One row of the current missing items report, giving the pack and stock item codes and
 * descriptions, the quantity and reason, and its concession state.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportCurrentMissingItemsDTO : TransferObject
    {
        #region Properties

        public DateTime Date { get; set; }
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String Description { get; set; }
        public String GIAI { get; set; }
        public String StockNumber { get; set; }
        public String StockDescription { get; set; }
        public Int32 Quantity { get; set; }
        public String Reason { get; set; }
        public ConcessionStatusEnum ConcessionStatus { get; set; }
        /// <summary>
        /// The text form carried beside ConcessionStatus. The two are separate properties, so a
        /// producer fills both.
        /// </summary>
        public String ConcessionStatusName { get; set; }
        public Nullable<DateTime> ConcessionExpiryDate { get; set; }
        public Nullable<Boolean> ConcessionLockOnExpiry { get; set; }

        #endregion Properties
    }
}
