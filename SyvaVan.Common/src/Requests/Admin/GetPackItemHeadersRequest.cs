/*
 * Fixes LookupType to PackItemHeader for a lookup list request; unlike most lookup lists here, it
 * is not client-cached.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetPackItemHeadersRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.PackItemHeader; } }
    }
}
