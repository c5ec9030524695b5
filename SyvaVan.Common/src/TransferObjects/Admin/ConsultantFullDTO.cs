/*
 * Extends ConsultantDTO for editing, adding the consultant's specialities as foreign-key items and
 * three format flags: GMC, HCPC and Other.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System.Collections.Generic;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class ConsultantFullDTO : ConsultantDTO	{
		
		public IList<ForeignKeyItem> SpecialityList { get; set; }

        public bool FormatGMC { get; set; }

        public bool FormatHCPC { get; set; }

        public bool FormatOther { get; set; }

	}
}
