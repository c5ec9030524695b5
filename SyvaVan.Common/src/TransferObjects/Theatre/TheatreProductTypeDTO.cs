/*
 * Theatre product type with a single-character keyboard shortcut and flags that turn on lot
 * number, quantity, supplier and cost.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
	public class TheatreProductTypeDTO : VersionedObject
	{
		public char KeyboardShortcut { get; set; }
		public string ProductType { get; set; }
		public bool IsEnableLotNumber { get; set; }

		public bool IsEnableQuantity { get; set; }

		public bool IsEnableSupplier { get; set; }

		public bool IsEnableCost { get; set; }

		public TheatreProductTypeDTO()
		{
		}
	}
}
