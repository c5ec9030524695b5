using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to search for a set of Workstations
    /// </summary>
    public sealed class SearchWorkstationRequest: SearchEntityRequest<WorkstationFilterDTO>
    {
    }
}
