/*
 * Describes one pack's compliance position: its priority, transfer point, identifiers and item
 * type. It also holds its service-level state as percentages toward breach and remaining, the time
 * left, the breach date and its last scan.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    public sealed class CompliancePackDTO : VersionedObject
    {
        public PackPriorityEnum CurrentPackPriority { get; set; }
        public string TransferPointName { get; set; }
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Position { get; set; }
        public string Location { get; set; }
        public string Speciality { get; set; }
        public LookupNameEnum? ItemTypeEnum { get; set; }
        public string ItemType { get; set; }
        public int PercentageToBreach { get; set; }
        public int PercentageRemaining { get; set; }
        public SLAStatusEnum SLAStatus { get; set; }
        /// <summary>
        /// A span of time left, sent alongside BreachDate, which holds the deadline itself.
        /// </summary>
        public TimeSpan TimeRemaining { get; set; }
        public DateTime BreachDate { get; set; }
        public DateTime? LastScanDate { get; set; }
        public string LastScanOperatorName { get; set; }
        public bool IsPaused { get; set; }
        /// <summary>
        /// Nullable, so a pack can carry no low-stock state at all.
        /// </summary>
        public bool? TheatreStockLow { get; set; }
        public string TransferPointColourCodeBackground { get; set; }
        public string TransferPointColourCodeForeground { get; set; }
    }
}
