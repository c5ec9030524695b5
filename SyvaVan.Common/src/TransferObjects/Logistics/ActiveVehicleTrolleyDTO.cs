/*
 * Describes one trolley on an active vehicle, with its transfer point name and the packs loaded on
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class ActiveVehicleTrolleyDTO : VersionedObject
    {
        public string UniqueCode { get; set; }

        public string Description { get; set; }

        public string TransferPointName { get; set; }

        public List<ActiveVehicleTrolleyPackDTO> Packs { get; set; }

        /// <summary>
        /// Returns the number of Packs, or 0 when Packs is null.
        /// </summary>
        public int PackCount
        {
            get
            {
                if (Packs != null)
                    return Packs.Count();

                return 0;
            }
        }
    }
}
