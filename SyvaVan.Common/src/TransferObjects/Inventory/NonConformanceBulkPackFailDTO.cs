/*
 * Carries one request to fail packs for a non-conformance. It holds the reason and root cause, the
 * accountable operator, washer or autoclave chamber details, the module, sign-off data and the
 * pack items involved.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Derives from VersionedObject rather than TransferObject, unlike most classes here.
    /// </summary>
    public class NonConformanceBulkPackFailDTO : VersionedObject
    {
        public Nullable<Guid> ParentId { get; set; }
        public Nullable<Guid> PackId { get; set; }
        public Guid NonConformanceReasonId { get; set; }
        public string ReasonUniqueCode { get; set; }
        public string ReasonDetails { get; set; }
        public Nullable<Guid> RootCauseId { get; set; }
        public string RootCauseDetails { get; set; }
        public Nullable<Guid> AccountableOperatorId { get; set; }
        /// <summary>
        /// IsWasher is a plain bool, while the chamber number, chamber cycle and autoclave process
        /// type below are nullable and can stay unset.
        /// </summary>
        public bool IsWasher { get; set; }
        public Nullable<int> ChamberNumber { get; set; }
        public Nullable<Guid> ChamberCycleId { get; set; }
        public Nullable<AutoclaveProcessTypeEnum> AutoclaveProcessType { get; set; }
        public ModuleEnum ModuleReference { get; set; }
        public bool IsTrackable { get; set; }
        public bool FailAll { get; set; }
        public bool IsSignOff { get; set; }
        public string SignOffComment { get; set; }
        public Nullable<Guid> ActionStatusId { get; set; }
        /// <summary>
        /// Not initialised here, so it is null until a caller assigns it.
        /// </summary>
        public IList<NonConformancePackItemDTO> PackItemList { get; set; }
    }

}
