/*
 * Header view of a procedure with chapter and speciality names, counts of assigned preferences and
 * procedure extras, and a combined label.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public class ProcedureHeaderDTO : ProcedureDTO 
	{
		public string ChapterName { get; set; }

        public string SpecialityName { get; set; }

        public string CodeAndDescription
        {
            // Code "A1" and Description "Knee" give "A1 (Knee)".
            get { return string.Format("{0} ({1})", this.Code, this.Description); }
        }

        public int AssignedPreferencesCount { get; set; }

        public int AssignedProcedureExtrasCount { get; set; }
	}
}
