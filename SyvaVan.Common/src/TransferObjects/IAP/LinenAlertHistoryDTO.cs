/*
 * Records a linen alert by linen id, operator id, creation time and cycle number.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public class LinenAlertHistoryDTO : TransferObject
    {
        public Guid LinenId { get; set; }
        public Guid OperatorId { get; set; }
        public DateTime CreationDate { get; set; }
        public Int32 Cycle { get; set; }
    }
}
