/*
 * Holds a concession's optional expiry date, whether to lock on that date, and a comment.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackConcessionDTO : TransferObject
    {
        public DateTime? ConcessionExpiryDate { get; set; }

        public bool LockOnConcessionExpiryDate { get; set; }

        public string Comment { get; set; }
    }
}
