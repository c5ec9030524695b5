/*
 * Describes a cycle together with its match to an external machine cycle. It holds the internal
 * cycle number and times, optional washer, autoclave and cycle ids, and the external cycle's id,
 * number, reference, result and failure reason. It also holds provisional and unlinked flags, how
 * the link was made, and an optional confirm step.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common.Enums;
	
	public class CycleExternalDetailDTO : TransferObject 
	{
        public long CycleNo { get; set; }

        public DateTimeOffset StartTime { get; set; }

        /// <summary>
        /// Nullable, so a cycle can be carried with no end time.
        /// </summary>
        public DateTimeOffset? EndTime { get; set; }

        public Guid? WasherId { get; set; }

        public Guid? AutoclaveId { get; set; }

        public Guid? CycleId { get; set; }

        public Guid? ExternalMachineCycleId { get; set; }

        public long ExternalMachineCycleNo { get; set; }

        public string ExternalCycleResult { get; set; }

        public string ExternalFailureReason { get; set; }

        public bool Provisional { get; set; }

        public int ExternalMachineCycleRef { get; set; }                

        public bool Unlinked { get; set; }

        public CycleExternalLinkEnum LinkType { get; set; }

        public CycleExternalConfirmLinkEnum? LinkConfirmProcess { get; set; }
	}
}
