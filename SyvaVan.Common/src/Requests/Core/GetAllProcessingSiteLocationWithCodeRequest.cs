using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all processing SiteLocations with code
    /// </summary>
    public sealed class GetAllProcessingSiteLocationWithCodeRequest : GetEntityListRequest { }
}
