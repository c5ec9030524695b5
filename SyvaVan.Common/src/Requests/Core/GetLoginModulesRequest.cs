using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get all Login modules
    /// </summary>
    public sealed class GetLoginModulesRequest : GetEntityRequest { }
}
