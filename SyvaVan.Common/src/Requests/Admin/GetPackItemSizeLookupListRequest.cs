/*
 * Groups the pack item size lookup requests. Three GetLookupListRequest subclasses each fix
 * LookupType to the instrument, limited-use or implant size list. A fourth, combined request
 * derives from CustomRequest instead and so has no LookupType, carrying just a flag. All four
 * share the LookupsClient client cache region and expiry.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetInstrumentPackItemSizeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.InstrumentPackItemSize; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetLimitedUsePackItemSizeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.LimitedUsePackItemSize; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetImplantPackItemSizeLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.ImplantPackItemSize; } }
    }

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetCombinedPackItemSizeLookupListRequest : CustomRequest
    {
        /// <summary>
        /// An auto-property that stays false unless the caller sets it; it is the combined
        /// request's single input.
        /// </summary>
        public bool IncludeInactiveRecords { get; set; }
    }
}
