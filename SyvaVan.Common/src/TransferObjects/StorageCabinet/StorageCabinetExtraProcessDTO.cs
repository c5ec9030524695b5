/*
 * One extra process step on a storage cabinet: the action, an optional note and lot or batch
 * number, whether it starts, passes or cancels, its status date, and the last failed process.
 */
using System;

using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.StorageCabinet
{
    public sealed class StorageCabinetExtraProcessDTO : VersionedObject
    {
        public string CabinetName { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public Guid ExtraProcessActionId { get; set; }
        public string ExtraProcessActionName { get; set; }
        public Guid? StorageCabinetNoteId { get; set; }
        public string LotBatchNumber { get; set; }
        public bool IsStart { get; set; }
        public Guid? StartTrackingHistoryId { get; set; }
        /// <summary>
        /// Nullable, so the outcome can be absent as well as pass or fail.
        /// </summary>
        public bool? IsPass { get; set; }
        public bool IsCancel { get; set; }
        public DateTime StatusDate { get; set; }
        public bool IsLastProcessFailed { get; set; }
        public string LastFailedProcessType { get; set; }
        public Guid? LastFailedExtraProcessId { get; set; }
    }
}
