/*
 * Carries a work order for a pack: the pack id and scannable code, transfer point, quantity,
 * optional status, operator and creation date.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class WorkOrderDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public string PackScannableCode { get; set; }
        public Guid TransferPointId { get; set; }
        public int Quantity { get; set; }
        public WorkOrderStatusEnum? Status { get; set; }
        public string Operator { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
