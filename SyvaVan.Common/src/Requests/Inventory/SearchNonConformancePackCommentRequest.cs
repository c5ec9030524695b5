using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search Non Conformance pack comments to list them
    /// </summary>
    public sealed class SearchNonConformancePackCommentRequest : SearchEntityRequest<NonConformancePackCommentFilterDTO> { }
}
