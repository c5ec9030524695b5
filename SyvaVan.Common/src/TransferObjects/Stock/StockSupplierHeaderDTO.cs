/*
 * Supplier list header; it inherits description and core code and adds nothing.
 */
namespace SyvaVan.Common.TransferObjects.Stock
{
	public sealed class StockSupplierHeaderDTO : StockSupplierDTO
	{
	}
}
