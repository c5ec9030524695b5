/*
 * Edit form of a procedure extra: its preferred packs, optional booking supplier id and name, and
 * whether it has child extras.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common;
	
	public sealed class ProcedureExtraFullDTO : ProcedureExtraDTO	{

        public List<ProcedureExtraPreferredPackDTO> PreferredPacks { get; set; }

        public Guid? BookingSupplierId { get; set; }

        public string BookingSupplierName { get; set; }

        public bool HasChildProcedureExtras { get; set; }

	}
}
