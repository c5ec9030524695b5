using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{

    /// <summary>
    /// Cached for 24 hours in the same LookupsClient region as the other contact lists.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetAllEmailContactRequest : GetEntityListRequest
    { }
}
