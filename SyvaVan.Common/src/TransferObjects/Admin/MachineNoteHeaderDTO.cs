/*
 * Header form of a machine note carrying the site location's name.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class MachineNoteHeaderDTO : MachineNoteDTO	{
		public string SiteLocationName { get; set; }
	}
}
