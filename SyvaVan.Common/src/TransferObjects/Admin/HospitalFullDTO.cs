/*
 * Full hospital form; it adds nothing to HospitalDTO.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
	
	public sealed class HospitalFullDTO : HospitalDTO
	{}
}
