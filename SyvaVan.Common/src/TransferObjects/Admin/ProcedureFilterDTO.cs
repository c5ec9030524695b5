/*
 * Search criteria for procedures: inactive inclusion, code and description text, any number of
 * chapter and speciality ids, and an optional single procedure id.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public sealed class ProcedureFilterDTO : FilterTransferObject 
	{
		/// <summary>
		/// Always true, so procedure searches are paged.
		/// </summary>
		public override bool IsPagingRequired
        {
            get { return true; }
        }
        public bool IncludeInactive { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// List form lets one search match several chapters; SpecialityIds works the same way.
        /// </summary>
        public List<Guid> ChapterIds { get; set; }

        public List<Guid> SpecialityIds { get; set; }

        public Guid? ProcedureId { get; set; }
	}
}
