using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The non-conformance comment history screen, as its view imports it.
    /// </summary>
    public interface INonConformanceCommentHistoryViewModel : ISearchResultsViewModel<NonConformancePackCommentFilterDTO, NonConformanceCommentHistoryDTO>
    {
    }
}
