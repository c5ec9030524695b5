namespace SyvaVan.Common.TransferObjects.Admin
{
    using SyvaVan.Common;
	
	/// <summary>
	/// Hospital record.
	/// </summary>
	public class HospitalDTO : VersionedObject	{
        public string Name { get; set; }

        public string ShortName { get; set; }

        public string ReferenceNumber { get; set; }

        /// <summary>
        /// Converts this hospital DTO to a ForeignKeyItem equivalent
        /// </summary>
        /// <returns>Foreign Key Item</returns>
        public ForeignKeyItem ToForeignKeyItem()
        {
            // Copies Id, Name and IsActive.
            return new ForeignKeyItem(this.Id, this.Name, this.IsActive);
        }
	}
}
