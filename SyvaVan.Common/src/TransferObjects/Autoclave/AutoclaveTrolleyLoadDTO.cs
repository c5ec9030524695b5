/*
 * Describes the contents of one autoclave trolley: its packs, item limits, active sessions,
 * whether tracking history was skipped and an optional rule on mixing program types.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveTrolleyLoadDTO : VersionedObject
    {
        public string Name { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public List<PackTrackingAutoclaveDTO> Packs { get; set; }

        public int MaxItems { get; set; }

        public int MaxStockItems { get; set; }

        public int NoOfActiveSessions { get; set; }

        public bool IsTrackingHistorySkipped { get; set; }

        /// <summary>
        /// Nullable, so the rule can be left unset as well as set to an explicit true or false.
        /// </summary>
        public bool? AllowMixedProgramTypes { get; set; }
    }
}
