/*
 * Edit form of a machine note, adding a flag that restricts it to a site.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class MachineNoteFullDTO : MachineNoteDTO	{
		public bool RestrictToSite { get; set; }
	}
}
