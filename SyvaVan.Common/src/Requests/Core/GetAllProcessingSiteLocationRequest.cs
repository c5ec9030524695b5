using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all processing SiteLocations
    /// </summary>
    public sealed class GetAllProcessingSiteLocationRequest : GetEntityListRequest { }
}
