using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single Login
    /// </summary>
    public sealed class GetLoginRequest : GetEntityRequest { }
}
