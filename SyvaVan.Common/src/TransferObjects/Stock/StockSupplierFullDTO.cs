/*
 * Full supplier record; it derives from StockManufacturerDTO and adds no members.
 */
namespace SyvaVan.Common.TransferObjects.Stock
{
    public class StockSupplierFullDTO : StockManufacturerDTO
    {
    }
}
