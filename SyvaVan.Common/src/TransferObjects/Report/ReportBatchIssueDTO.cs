/*
 * One row of the batch issue report: the issue date, batch number, an optional expiry date,
 * quantity, operator name, and the stock code and description.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportBatchIssueDTO : TransferObject
    {
        #region Properties

        public DateTime Date { get; set; }
        public string BatchNumber { get; set; }
        /// <summary>
        /// Nullable, so an unset expiry stays null instead of defaulting to DateTime.MinValue as
        /// Date does.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public int Quantity { get; set; }
        public string OperatorName { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockDescription { get; set; }

        #endregion Properties
    }
}
