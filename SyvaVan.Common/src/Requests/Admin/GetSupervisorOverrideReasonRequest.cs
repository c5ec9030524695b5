/*
 * Declares two client-cached lookup list requests for supervisor override reasons, one fixed to
 * the pack list and one to the item list; neither class takes the file's name.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetSupervisorOverridePackReasonRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.SupervisorOverrideReasonPack; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetSupervisorOverrideItemReasonRequest : GetLookupListRequest
    {
        /// <summary>
        /// The item counterpart of the pack request above, differing only in the enum member it
        /// returns.
        /// </summary>
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.SupervisorOverrideReasonItem; } }
    }
}
