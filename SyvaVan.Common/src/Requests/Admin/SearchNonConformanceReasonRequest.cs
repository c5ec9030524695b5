using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Search the non conformance reasons
    /// </summary>
    public sealed class SearchNonConformanceReasonRequest : SearchEntityRequest<NonConformanceReasonFilterDTO>
    {
    }
}
