/*
 * Describes a despatch trolley load: packs in despatch issue form, the trolley's name and code,
 * and the module that loaded it. It also holds the trolley's transfer point, whether it was
 * preset, any locked point and the allowed choices.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class DespatchTrolleyLoadDTO : VersionedObject
    {
        public string Name { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public List<PackTrackingDespatchIssueDTO> Packs { get; set; }

        public string DespatchTrolleyName { get; set; }
        public string DespatchTrolleyCode { get; set; }

        public ModuleEnum LoadingModule { get; set; }
        public bool IsTransferPointPreSet { get; set; }
        public Guid? TrolleyTransferPointId { get; set; }
        public string TrolleyTransferPointName { get; set; }
        /// <summary>
        /// Kept apart from TrolleyTransferPointId, so a locked point and a chosen point can be sent
        /// together.
        /// </summary>
        public Guid? TrolleyLockedTransferPointId { get; set; }
        /// <summary>
        /// Allowed despatch transfer points as key items.
        /// </summary>
        public List<ForeignKeyItem> AllowedDespatchTransferPoints { get; set; }
        public int NoOfActiveSessions { get; set; }
        public bool IsTrackingHistorySkipped { get; set; }
    }
}
