/*
 * Flat list row for a consultant: active flag, reference and names, with two formatted name
 * strings computed on read.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common.Enums;
	
	public sealed class ConsultantListDTO : TransferObject 
	{
		public bool IsActive { get; set; }
    
        public string Reference { get; set; }
    
        public string FirstName { get; set; }
    
        public string LastName { get; set; }

        /// <summary>
        /// Example: "Ann" and "Smith" give "Ann Smith"; a null part becomes an empty string.
        /// </summary>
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
                // Upper-cases the surname before the first name and puts the reference in
                // brackets, so "SMITH Ann (C1)"; a null LastName throws.
                return string.Format("{0} {1} ({2})", this.LastName.ToUpper(), this.FirstName, this.Reference);
            }
        }
	}
}
