using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The washer cycle reset management screen, as its view imports it.
    /// </summary>
    public interface IWasherCycleResetManagementViewModel : ISearchResultsViewModel<WasherFilterDTO, WasherHeaderDTO>
    {
    }
}
