/*
 * Fixes LookupType to StockModuleRejectionReason for a lookup list request declared without client
 * response caching.
 */
using SyvaVan.Common.Enums;
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetStockModuleRejectionReasonLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.StockModuleRejectionReason; } }
    }
}
