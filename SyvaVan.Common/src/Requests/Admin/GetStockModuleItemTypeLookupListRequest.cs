/*
 * Fixes LookupType to StockModuleItemType for a lookup list request declared without client
 * response caching.
 */
using SyvaVan.Common.Enums;
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetStockModuleItemTypeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.StockModuleItemType; } }
    }
}
