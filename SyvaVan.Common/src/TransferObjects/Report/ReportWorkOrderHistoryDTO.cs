/*
 * A work order history row: the fields of ReportPackDetailDTO plus the transfer point name and the
 * order status text.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWorkOrderHistoryDTO : ReportPackDetailDTO
    {
        #region Properties

        public String TransferPointName { get; set; }
        public String WorkOrderStatus { get; set; }

        #endregion Properties
    }
}
