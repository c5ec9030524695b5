using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The procedure extra search pack screen, as its view imports it.
    /// </summary>
    public interface IProcedureExtraSearchPackViewModel : ISearchResultsViewModel<LocatePackFilterDTO, LocatePackResultDTO>
    {
    }
}
