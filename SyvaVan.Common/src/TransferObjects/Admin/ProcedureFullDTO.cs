/*
 * Edit form of a procedure, adding optional chapter and speciality ids. It keeps two
 * procedure-extra lists side by side: the current extras and the original ones, so the two sets
 * can be compared.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public class ProcedureFullDTO : ProcedureDTO 
	{
        public Guid? ChapterId { get; set; }

        public Guid? SpecialityId { get; set; }

        public List<ProcedureProcedureExtraDTO> ProcedureExtras { get; set; }

        public List<ProcedureProcedureExtraDTO> OriginalProcedureExtras { get; set; }
	}
}
