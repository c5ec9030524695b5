/*
 * Keeps the stock module's main display region name in one constant.
 */
namespace SyvaVan.Client.Modules.Stock
{
    public static class StockRegionNames
    {
        public const string MainDisplayRegion = "StockMainDisplayRegion";
    }
}
