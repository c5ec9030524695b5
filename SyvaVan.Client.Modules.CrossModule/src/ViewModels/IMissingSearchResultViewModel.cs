using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the MissingSearchResultView binds to: the members the view
    /// model's IMissingSearchResultViewModel and ISearch regions hold.
    /// </summary>
    public interface IMissingSearchResultViewModel : ISearchResultsViewModel<PackFilterDTO, PackHeaderDTO>
    {
        bool IsMultiSite { get; }

        ICommand MissingItemCommand { get; }

        ICommand GridSelectCommand { get; }

        string SearchText { get; set; }

        bool ExcludeNvalneNixable { get; set; }

        bool SearchAllSites { get; set; }

        ICommand LocateRecordCommand { get; }
    }
}
