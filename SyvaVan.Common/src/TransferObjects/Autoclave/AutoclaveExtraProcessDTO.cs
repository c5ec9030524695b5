/*
 * Carries one extra-process step on an autoclave cycle, marked as a start, a pass or fail result,
 * or a cancel. It also carries the cycle numbers, batch, note, any prior failure, any forced
 * external cycle update and any link to an external system's cycle or image.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveExtraProcessDTO : VersionedObject
    {
        public string AutoclaveName { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public Guid CycleId { get; set; }
        public int CycleNo { get; set; }
        public int PreviousCycleNo { get; set; }
        public Guid ExtraProcessActionId { get; set; }
        public string ExtraProcessActionName { get; set; }
        public Guid? AutoclaveNoteId { get; set; }
        public string LotBatchNumber { get; set; }
        public bool IsStart { get; set; }
        /// <summary>
        /// Optional link back to the tracking history entry of a start step.
        /// </summary>
        public Guid? StartTrackingHistoryId { get; set; }
        /// <summary>
        /// Nullable, so a step can be sent with no pass or fail result, separate from the IsCancel
        /// flag.
        /// </summary>
        public bool? IsPass { get; set; }
        public bool IsCancel { get; set; }
        public DateTime StatusDate { get; set; }
        /// <summary>
        /// This field and the two after it describe a prior failed process on the cycle: a flag,
        /// its type as text and its optional id.
        /// </summary>
        public bool IsLastProcessFailed { get; set; }
        public string LastFailedProcessType { get; set; }
        public Guid? LastFailedExtraProcessId { get; set; }
        public bool ForceUpdateHESSDACycle { get; set; }
        public CycleExternalLinkEnum? ForceUpdateProcess { get; set; }
        public int? OriginalCycleNo { get; set; }
        public LookupNameEnum? ExternalSystem { get; set; }
        public string ExternalMachineReference { get; set; }
        public Guid? LinkedExternalCycleId { get; set; }

        public bool CycleImageRequired { get; set; }
        public CycleImageDTO CycleImage { get; set; }
    }
}
