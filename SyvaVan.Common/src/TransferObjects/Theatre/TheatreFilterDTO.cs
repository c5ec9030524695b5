/*
 * Filter for theatres by name and inactive inclusion, always paged.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
	public class TheatreFilterDTO : FilterTransferObject
	{
		public string Name { get; set; }

		public bool IncludeInactive { get; set; }

		public override bool IsPagingRequired
		{
			get { return true; }
		}
	}
}
