/*
 * Declares eleven sealed list requests for transfer points, transfer locations and transfer SLAs.
 * None has members of its own, so the concrete type is all that tells one from another. Agatha
 * matches each request to its handler by that type.
 */
using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Only this request in the file asks Agatha to cache its response on the client, in the
    /// LookupsClient region, for Caching.LookupsClientCacheExpiryHrs hours. That value must be a
    /// compile-time constant because attribute arguments are, and the SyvaVan.Common.Responses
    /// using is there to reach Caching.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetAllTransferPointRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferPointsAllRequest : GetEntityListRequest
    {

    }

    public sealed class GetAllTransferPointByDefaultSiteRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferPointByDefaultSiteWithPrefixCodeRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferPointsAssociatedToCurrentTransferPointRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferPointsAssociatedToWorkstationDisplayLevelRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferPointsAssociatedToTransferModuleTransferPointDisplayLevelRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferPointsThatAllowStoreLocationRequest : GetEntityListRequest
    {
    }

    public sealed class GetAllTransferLocationRequest : GetEntityListRequest
    {

    }
    public sealed class GetAllTransferLocationsByDefaultSiteRequest : GetEntityListRequest
    {

    }

    public sealed class GetAllTransferSLARequest : GetEntityListRequest
    {

    }
}
