/*
 * Header view of a consultant that adds a speciality summary string and two read-only name strings
 * built from the inherited name fields.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class ConsultantHeaderDTO : ConsultantDTO 
	{
	    public string FullName
        {
            get
            {
                return string.Format("{0} {1}", this.FirstName, this.LastName);
            }
        }

        public string DisplayName
        {
            get
            {
                // LastName "smith", FirstName "Ann" and Reference "C1" give "SMITH Ann (C1)"; a
                // null LastName throws here because ToUpper is called on it.
                return string.Format("{0} {1} ({2})", this.LastName.ToUpper(), this.FirstName, this.Reference);
            }
        }

        public string Specialities { get; set; }
	}
}
