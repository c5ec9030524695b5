/*
 * Snapshot of a washer cart in use, with its packs, washer name and chamber. Pack and quantity
 * totals are computed from the pack list each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Washer
{
    using SyvaVan.Common.Enums;
    public class ActiveWasherCartDTO : TransferObject
    {
        public string Name { get; set; }
        public string UniqueCode { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public List<ActiveMachinePackDTO> Packs { get; set; }
        public string WasherName { get; set; }
        public int? ChamberNumber { get; set; }
        /// <summary>
        /// Counts the packs, giving 0 when Packs is null.
        /// </summary>
        public int PackCount
        {
            get
            {
                if (Packs != null)
                {
                    // Count() on a List uses the list's own Count, so this is not a full
                    // enumeration.
                    return Packs.Count();
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Sums pack quantities: packs with quantities 2 and 3 give 5. The result is 0 when Packs
        /// is null or empty.
        /// </summary>
        public int QuantityCount
        {
            get
            {
                if (Packs != null)
                {
                    return Packs.Sum(p => p.Quantity);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
