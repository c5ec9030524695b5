using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Cached for 24 hours, so list changes may not reach clients until the cache expires.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetEmailDomainWhitelistLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.EmailDomainWhitelist; } }
    }
}
