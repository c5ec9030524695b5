/*
 * Groups the pack item type lookup requests. Five GetLookupListRequest subclasses each return one
 * fixed LookupType: the general PackItemType, an instrument base list, and the instrument,
 * limited-use and implant type lists. A sixth, combined request derives from CustomRequest
 * instead, so it has no LookupType and carries only an inactive-records flag. Every class here
 * shares the LookupsClient client cache region and expiry.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetPackItemTypeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.PackItemType; } }
    }

    /// <summary>
    /// Returns InstrumentPackItemTypeBase, a separate enum member from the InstrumentPackItemType
    /// returned by the next class, so the two requests fetch different lists.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetInstrumentPackItemTypeBaseLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.InstrumentPackItemTypeBase; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetInstrumentPackItemTypeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.InstrumentPackItemType; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetLimitedUsePackItemTypeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.LimitedUsePackItemType; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetImplantPackItemTypeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.ImplantPackItemType; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetCombinedPackItemTypeLookupListRequest : CustomRequest
    {
        /// <summary>
        /// Stays false unless the caller sets it; it is the combined request's single member.
        /// </summary>
        public bool IncludeInactiveRecords { get; set; }
    }
}
