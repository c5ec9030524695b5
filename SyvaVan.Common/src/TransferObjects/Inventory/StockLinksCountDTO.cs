/*
 * Four counts of pack items, split by active or all and by this site or other sites.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockLinksCountDTO : TransferObject
    {
        public int ActivePackItemsCountAtThisSite { get; set; }

        public int ActivePackItemsCountAtOtherSites { get; set; }

        public int AllPackItemsCountAtThisSite { get; set; }

        public int AllPackItemsCountAtOtherSites { get; set; }
    }
}
