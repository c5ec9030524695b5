/*
 * Flat list row for a procedure with active flag, code, description, chapter and speciality names.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common.Enums;
	
	public class ProcedureListDTO : TransferObject 
	{
		public bool IsActive { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string ChapterName { get; set; }

        public string SpecialityName { get; set; }

        public string CodeAndDescription
        {
            // Built on each read: Code "A1" and Description "Knee" give "A1 (Knee)".
            get { return string.Format("{0} ({1})", this.Code, this.Description); }
        }
	}
}
