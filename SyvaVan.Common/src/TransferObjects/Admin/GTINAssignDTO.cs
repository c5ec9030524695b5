/*
 * Versioned base record pairing a GTIN code with a pack speciality name.
 */
namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
	
	public class GTINAssignDTO : VersionedObject	{
		
		public string GTINCode { get; set; }
        
        public string PackSpeciality { get; set; }

	}
}
