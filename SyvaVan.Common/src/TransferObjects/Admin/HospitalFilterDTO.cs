/*
 * Search criteria for hospitals: inactive inclusion plus name, short name and reference number to
 * match.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
	
	public sealed class HospitalFilterDTO : FilterTransferObject 
	{
	    /// <summary>
	    /// Always true, so hospital searches are paged.
	    /// </summary>
	    public override bool IsPagingRequired
        {
            get { return true; }
        }

        public bool IncludeInactive { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string ReferenceNumber { get; set; }
	}
}
