using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;


namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to get all non conformance reasons
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetAllNonConformanceRootCauseRequest : GetLookupListRequest
    {
        #region Properties

        /// <summary>
        /// The lookup type
        /// </summary>
        public override LookupTypeEnum LookupType
        {
            // The lookup type is fixed per class, so each lookup list needs its own request
            // subclass. Responses are cached on the client for 24 hours, so changes can take up to
            // a day to show.
            get { return LookupTypeEnum.NCRootCause; }
        }

        #endregion Properties

    }
}
