/*
 * Groups the packs and trolleys of one inspection.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class InspectionDTO : TransferObject
    {
        /// <summary>
        /// Creates both lists empty, so callers can add to a new instance without null checks; the
        /// setters can still replace either list with null.
        /// </summary>
        public InspectionDTO()
        {
            Packs = new List<PackInspectionDTO>();
            Trollies = new List<InspectionTrolleyDTO>();
        }
        public IList<PackInspectionDTO> Packs { get; set; }
        public IList<InspectionTrolleyDTO> Trollies { get; set; }
    }
}
