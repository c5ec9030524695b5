/*
 * Search criteria for machine notes: inactive inclusion, description text, note type and an
 * optional site.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class MachineNoteFilterDTO : FilterTransferObject	{
		public bool IncludeInactive { get; set; }

        public string Description { get; set; }

        public MachineNoteTypeEnum MachineNoteType { get; set; }

        public Guid? SiteLocationId { get; set; }
	}
}
