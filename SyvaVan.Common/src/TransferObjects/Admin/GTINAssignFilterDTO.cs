/*
 * Search criteria for GTIN assignments: inactive inclusion, pack speciality and GTIN code text,
 * and an optional site.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
	
	public sealed class GTINAssignFilterDTO : FilterTransferObject	{
        /// <summary>
        /// Always true, so these searches are paged.
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        public bool IncludeInactive { get; set; }

        public string PackSpeciality { get; set; }

        public string GTINCode { get; set; }

        public Guid? SiteLocationId { get; set; }
	}
}
