/*
 * Holds the stored data of one autoclave: identity, status, service state, cycle counters, session
 * count, lock holder and capacity limits. The full and header autoclave views build on it.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public class AutoclaveDTO : VersionedObject
    {
        public TrackedEntityStatusEnum Status { get; set; }
        public string UniqueCode { get; set; }
        public string Name { get; set; }
        public bool OutOfService { get; set; }
        public int Cycle { get; set; }
        public int PreviousCycle { get; set; }
        public Guid CycleId { get; set; }
        public string DeactivationReason { get; set; }

        public int NoOfActiveSessions { get; set; }

        public bool AllowCycleReset { get; set; }

        public string LockedBy { get; set; }

        public int MaxItems { get; set; }

        public int MaxStockItems { get; set; }
    }
}
