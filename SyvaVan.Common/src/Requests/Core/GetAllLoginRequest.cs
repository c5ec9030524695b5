using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all logins
    /// </summary>
    public sealed class GetAllLoginRequest : GetEntityListRequest { }
}
