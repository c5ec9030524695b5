using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all login for site
    /// </summary>
    public sealed class GetAllLoginsForSiteRequest: GetEntityListRequest
    {
  
    }
}
