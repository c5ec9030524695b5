using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Cached on the client for 24 hours, so new or changed product types can stay hidden until the
    /// cache expires.
    /// </summary>
    [EnableClientResponseCaching(Hours = 24, Region = "LookupsClient")]
    public sealed class GetTheatreProductTypeListRequest : GetEntityListRequest { }     
}
