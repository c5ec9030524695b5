/*
 * Carries a lot number; ScanRequestDTO uses it for its ExistingNTPs list.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common.Enums;
	
	public sealed class PackIdAndLotDTO : TransferObject 
	{
		public int Lot { get; set; }
	}
}
