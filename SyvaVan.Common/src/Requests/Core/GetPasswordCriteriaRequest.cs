using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get password criteria
    /// </summary>
    public sealed class GetPasswordCriteriaRequest : GetEntityRequest { }
}
