using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get full list of Workstations
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetWorkstationListRequest : GetEntityListRequest { }
}
