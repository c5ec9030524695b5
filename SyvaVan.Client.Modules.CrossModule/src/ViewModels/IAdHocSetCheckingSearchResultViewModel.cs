/*
 * Binds the ad hoc set checking search view: pack header results filtered by
 * SetCheckingPackFilterDTO, plus commands and the search text, site and exclusion options the view
 * sets.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the AdHocSetCheckingSearchResultView binds to.
    /// </summary>
    public interface IAdHocSetCheckingSearchResultViewModel : ISearchResultsViewModel<SetCheckingPackFilterDTO, PackHeaderDTO>
    {
        ICommand AdHocSetCheckCommand { get; }

        ICommand LocateRecordCommand { get; }

        ICommand GridSelectCommand { get; }

        /// <summary>
        /// Read-only, unlike SearchAllSites, which the view can set.
        /// </summary>
        bool IsMultiSite { get; }

        string SearchText { get; set; }

        bool ExcludeNvalneNixable { get; set; }

        bool SearchAllSites { get; set; }
    }
}
