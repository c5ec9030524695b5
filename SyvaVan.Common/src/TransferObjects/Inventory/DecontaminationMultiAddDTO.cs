/*
 * Groups contamination and decontamination flags, reasons, contamination type ids and an optional
 * repair service location with a list of per-pack DecontaminationDTO entries.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class DecontaminationMultiAddDTO : TransferObject
    {
        public bool? IsContaminated { get; set; }

        public List<Guid> ContaminationTypeIds { get; set; }

        public string ContaminationReason { get; set; }

        public bool? IsDecontaminated { get; set; }

        public string DecontaminationReason { get; set; }

        public Guid? RepairServiceLocationId { get; set; }

        /// <summary>
        /// A plain flag; nothing in this class enforces it against ContaminationReason.
        /// </summary>
        public bool IsContaminationReasonRequired { get; set; }

        /// <summary>
        /// Per-pack entries that go with the shared values above.
        /// </summary>
        public List<DecontaminationDTO> DeconPacks { get; set; }
    }
}
