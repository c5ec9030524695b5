/*
 * Carries one extra-process action on a washer cycle. It holds the washer's name, status and
 * tunnel flag, the cycle id with current, previous and original numbers, and the chosen action. It
 * also holds a note id and lot or batch number, start, pass and cancel state, the last failed
 * process, forced external cycle updates, and external link and image data.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class WasherExtraProcessDTO : VersionedObject
    {
        public string WasherName { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public bool IsTunnel { get; set; }
        public Guid? CycleId { get; set; }
        public int CycleNo { get; set; }
        public int PreviousCycleNo { get; set; }
        public Guid ExtraProcessActionId { get; set; }
        public string ExtraProcessActionName { get; set; }
        public Guid? WasherNoteId { get; set; }
        public string LotBatchNumber { get; set; }
        public bool IsStart { get; set; }
        public Guid? StartTrackingHistoryId { get; set; }
        /// <summary>
        /// Nullable: true for a pass, false for a fail, null while no result is set.
        /// </summary>
        public bool? IsPass { get; set; }
        public bool IsCancel { get; set; }

        // Failed
        public bool IsLastProcessFailed { get; set; }

        public string LastFailedProcessType { get; set; }

        public Guid? LastFailedExtraProcessId { get; set; }

        // used when Cancel occurs, evaluated at save time in process
        public bool ForceUpdateHESSDACycle { get; set; }

        //Force the update of the Hygiena or HESSDA cycle to Completed or Cancel Process
        public CycleExternalLinkEnum? ForceUpdateProcess { get; set; }

        public int? OriginalCycleNo { get; set; }

        // Used for Hygiena / HESSDA integration
        public LookupNameEnum? ExternalSystem { get; set; }
        public string ExternalMachineReference { get; set; }
        public Guid? LinkedExternalCycleId { get; set; }
        /// <summary>
        /// Flags whether a cycle image is needed; CycleImage holds the image itself.
        /// </summary>
        public bool CycleImageRequired { get; set; }
        public CycleImageDTO CycleImage { get; set; }

    }
}
