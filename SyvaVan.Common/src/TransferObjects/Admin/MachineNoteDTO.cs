/*
 * Versioned note attached to machines, with a note type and description.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public class MachineNoteDTO : VersionedObject	{
		public MachineNoteTypeEnum MachineNoteType { get; set; }

        public string Description { get; set; }
	}
}
