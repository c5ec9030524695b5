/*
 * Fixes LookupType to StoreLocationLevel2 for a lookup list request declared without client
 * response caching.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetStoreLocationLevel2LookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.StoreLocationLevel2; } }
    }
}
