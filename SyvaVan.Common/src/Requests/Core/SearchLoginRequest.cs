using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Logins
    /// </summary>
    public sealed class SearchLoginRequest : SearchEntityRequest<LoginFilterDTO>
    {
    }
}
