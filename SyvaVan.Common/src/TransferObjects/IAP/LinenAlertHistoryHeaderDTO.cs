/*
 * Adds display names for the linen and the operator to an alert history record.
 */
using System;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class LinenAlertHistoryHeaderDTO : LinenAlertHistoryDTO
    {
        public String LinenName { get; set; }
        public String OperatorName { get; set; }
    }
}
