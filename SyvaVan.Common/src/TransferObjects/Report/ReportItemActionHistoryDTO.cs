/*
 * One item action history row. It extends ReportPackDetailDTO with the transfer point, the stock
 * item's codes and description, the action's type, status and reason, return details, cost and
 * concession state.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportItemActionHistoryDTO : ReportPackDetailDTO
    {
        #region Properties

        public String TransferPointName { get; set; }
        public String StockUniqueCode { get; set; }
        public String StockGIAI { get; set; }
        public String StockUserCode { get; set; }
        public String StockDescription { get; set; }
        public String Reason { get; set; }
        public String ReturnComment { get; set; }
        public String ActionType { get; set; }
        public String ActionStatus { get; set; }
        /// <summary>
        /// Nullable, so a row without a return date carries null rather than DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> ReturnedDate { get; set; }
        public String ReturnedOperatorName { get; set; }
		
        public decimal Cost { get; set; }

        
        /// <summary>
        /// Nullable here, unlike ReportCurrentMissingItemsDTO, where ConcessionStatus always holds
        /// a value.
        /// </summary>
        public Nullable<ConcessionStatusEnum> ConcessionStatus { get; set; }
        public String ConcessionStatusName { get; set; }
        public Nullable<DateTime> ConcessionExpiryDate { get; set; }
        public Nullable<Boolean> ConcessionLockOnExpiry { get; set; }

        #endregion Properties
    }
}
