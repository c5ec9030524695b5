/*
 * Versioned procedure extra with a description and an optional parent extra id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using SyvaVan.Common;
	
	public class ProcedureExtraDTO : VersionedObject	{
		
        public string Description { get; set; }

        public Guid? ParentProcedureExtraId { get; set; }

	}
}
