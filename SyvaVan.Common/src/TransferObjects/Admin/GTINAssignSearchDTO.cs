/*
 * Search result row for a GTIN assignment: active flag, pack speciality, GTIN code and an optional
 * assignment id.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
	
	public sealed class GTINAssignSearchDTO : TransferObject	{
		public bool IsActive { get; set; }
        
        public string PackSpeciality { get; set; }

        public string GTINCode { get; set; }

        public Guid? GTINAssignId { get; set; }
	}
}
