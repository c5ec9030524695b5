using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The active autoclave trolleys screen, as its view imports it.
    /// </summary>
    public interface IActiveAutoclaveTrolleyViewModel : ISearchResultsViewModel<AutoclaveTrolleyFilterDTO, ActiveAutoclaveTrolleyDTO>
    {
    }
}
