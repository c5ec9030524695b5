using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// An entity list rather than a lookup list, so it has no LookupType, yet it is still cached
    /// for 24 hours.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetBookingProcedureExtraListRequest : GetEntityListRequest
    {
    }
}
