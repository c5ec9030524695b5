/*
 * Summary of one machine cycle: cycle number, machine id and type, optional load and unload times,
 * and the last status as both enum and text.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common.Enums;
	
	public class MachineCycleDetailDTO : TransferObject 
	{
		public int CycleNo { get; set; }

        public System.Guid MachineId { get; set; }

        public TrackedEntityTypeEnum MachineType { get; set; }

        public DateTime? LoadDate { get; set; }

        public DateTime? UnloadDate { get; set; }

        public TrackedEntityStatusEnum? LastStatus { get; set; }

        public string LastStatusDescription { get; set; }
	}
}
