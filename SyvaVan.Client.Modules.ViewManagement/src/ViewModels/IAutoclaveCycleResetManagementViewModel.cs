using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The autoclave cycle reset management screen, as its view imports it.
    /// </summary>
    public interface IAutoclaveCycleResetManagementViewModel : ISearchResultsViewModel<AutoclaveFilterDTO, AutoclaveHeaderDTO>
    {
    }
}
