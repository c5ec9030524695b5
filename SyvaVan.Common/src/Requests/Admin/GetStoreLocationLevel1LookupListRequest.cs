/*
 * Fixes LookupType to StoreLocationLevel1 for a lookup list request declared without client
 * response caching.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetStoreLocationLevel1LookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.StoreLocationLevel1; } }
    }
}
