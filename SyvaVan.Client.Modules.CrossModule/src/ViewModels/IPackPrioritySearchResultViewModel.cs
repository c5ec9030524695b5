using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackPrioritySearchResultView binds to.
    /// </summary>
    public interface IPackPrioritySearchResultViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
    }
}
