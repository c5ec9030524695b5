/*
 * One pack pending return: id, creation time, quantity, lot, priority and trackable flags, codes
 * and description. Its default transfer point, item type and trolley are names as text. Unlike
 * TransferPackDTO, Quantity is non-nullable and the trolley is given by name.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferReturnPackDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public DateTime CreationDate { get; set; }
        public int Quantity { get; set; }
        public int Lot { get; set; }
        public bool IsPriority { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackGIAI { get; set; }
        public string PackDescription { get; set; }
        public string PackDefaultTransferPoint { get; set; }
        public string PackItemType { get; set; }
        public bool IsTrackable { get; set; }
        public string TrolleyName { get; set; }
    }
}
