/*
 * Hospital header with flags telling whether transfer points or consultant preferences refer to
 * it.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
	
	public sealed class HospitalHeaderDTO : HospitalDTO
	{
	    public bool HasAssociatedTransferPoints { get; set; }

        public bool HasAssociatedConsultantPreferences { get; set; }
	}
}
