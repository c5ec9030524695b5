/*
 * Carries a despatch trolley's summary: its name, code, optional weight, status text, transfer
 * point, the machine packs on it with pack and quantity counts, and whether any pack is marked
 * priority.
 */
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public class ActiveDespatchTrolleyDTO : TransferObject
    {
        public string Name { get; set; }

        public string UniqueCode { get; set; }

        public decimal? Weight { get; set; }

        public string StatusDescr { get; set; }

        public List<ActiveMachinePackDTO> Packs { get; set; }

        public string TransferPoint { get; set; }

        /// <summary>
        /// Stored on its own; nothing here keeps it equal to Packs.Count.
        /// </summary>
        public int PackCount { get; set; }

        public int QuantityCount { get; set; }

        public bool AnyPriorityPacks { get; set; }
    }
}
