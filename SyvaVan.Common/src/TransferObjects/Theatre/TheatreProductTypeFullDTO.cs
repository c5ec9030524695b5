/*
 * Full form of a theatre product type; it adds no members.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
	public class TheatreProductTypeFullDTO : TheatreProductTypeDTO
	{
		public TheatreProductTypeFullDTO()
		{
		}

	}
}
