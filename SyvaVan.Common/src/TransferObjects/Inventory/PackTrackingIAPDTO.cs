/*
 * Carries the details shown for a pack when it is scanned at inspection: its codes, lot, type,
 * status and skill level.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackTrackingIAPDTO : TransferObject
    {
        /// <summary>
        /// Nullable, unlike most PackId properties, so a scan that matched no pack can leave it
        /// null.
        /// </summary>
        public Guid? PackId { get; set; }
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public int LotNumber { get; set; }
        public LookupNameEnum? PackItemTypeName { get; set; }
        public TrackedEntityStatusEnum PackStatus { get; set; }

        public bool IsTrackable { get; set; }
        public bool IsAlertOrFlagAssigned { get; set; }
        public long PackSkillLevel { get; set; }
    }
}
