/*
 * A theatre by name; ToForeignKeyItem packs its Id, Name and IsActive into a ForeignKeyItem.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
	public class TheatreDTO : VersionedObject
	{
		public string Name { get; set; }

		public ForeignKeyItem ToForeignKeyItem()
		{
			return new ForeignKeyItem(Id, Name, IsActive);
		}
	}
}
