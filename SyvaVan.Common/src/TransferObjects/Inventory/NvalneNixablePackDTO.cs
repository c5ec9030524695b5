/*
 * Ties one pack, with its quantity and lot, to the washer, autoclave and cycle by ID. It also
 * carries the time of the last update.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NvalneNixablePackDTO :TransferObject
    {
        public Guid PackId { get; set; }
        public int Quantity { get; set; }
        public Guid WasherId { get; set; }
        public Guid AutoclaveId { get; set; }
        public Guid CycleId { get; set; }
        public int Lot { get; set; }
        public DateTime LastUpdateDate { get; set; }
    }
}
