/*
 * Search criteria for consultants: whether to include inactive ones, plus first name, last name
 * and reference to match.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class ConsultantFilterDTO : FilterTransferObject 
	{
		/// <summary>
		/// Always true, so consultant searches built from this filter are paged.
		/// </summary>
		public override bool IsPagingRequired
        {
            get { return true; }
        }
        public bool IncludeInactive { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Reference { get; set; }
	}
}
