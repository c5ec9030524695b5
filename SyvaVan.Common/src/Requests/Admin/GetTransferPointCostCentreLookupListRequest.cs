/*
 * Declares two lookup list requests that both fix LookupType to TransferPointCostCentre; the first
 * is cached client-side and the second is not.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetTransferPointCostCentreLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.TransferPointCostCentre; } }
    }

    /// <summary>
    /// It returns the same LookupType as the class above, so only the request type tells the two
    /// apart; it has no caching attribute.
    /// </summary>
    public sealed class GetTransferPointCostCentreByDefaultLocationLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.TransferPointCostCentre; } }
    }
}
