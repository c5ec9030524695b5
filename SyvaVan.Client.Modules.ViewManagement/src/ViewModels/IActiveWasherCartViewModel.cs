using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The active washer carts screen, as its view imports it.
    /// </summary>
    public interface IActiveWasherCartViewModel : ISearchResultsViewModel<WasherCartFilterDTO, ActiveWasherCartDTO>
    {
    }
}
