/*
 * Describes one autoclave trolley with its packs and the name of its autoclave. It exposes pack
 * and quantity totals that are computed from Packs on each read.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public class ActiveAutoclaveTrolleyDTO : TransferObject
    {
        public string Name { get; set; }
        public string UniqueCode { get; set; }
        public List<ActiveMachinePackDTO> Packs { get; set; }

        public string AutoclaveName { get; set; }
           /// <summary>
           /// Counts the entries in Packs. A null list counts as 0 instead of throwing.
           /// </summary>
           public int PackCount
        {
            get
            {
                if (Packs == null)
                {
                    return 0;
                }
                return Packs.Count();
            }
        }

        public int QuantityCount
        {
            get
            {
                if (Packs == null)
                {
                    return 0;
                }
                // Totals Quantity across packs, so it can exceed PackCount when a pack holds more
                // than one item.
                return Packs.Sum(p => p.Quantity);
            }
        }
    }
}
