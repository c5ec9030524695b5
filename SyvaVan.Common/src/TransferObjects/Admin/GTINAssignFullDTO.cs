/*
 * Edit form of a GTIN assignment, adding the pack speciality id and the site location id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
	
	public sealed class GTINAssignFullDTO : GTINAssignDTO	{
		public Guid PackSpecialityId { get; set; }
        
		public Guid SiteLocationId { get; set; }
	}
}
