using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Operators
    /// </summary>
    public sealed class SearchOperatorRequest: SearchEntityRequest<OperatorFilterDTO>
    {
    }
}
