using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The consultant preferences search pack screen, as its view imports it.
    /// </summary>
    public interface IConsultantPreferencesSearchPackViewModel : ISearchResultsViewModel<LocatePackFilterDTO, LocatePackResultDTO>
    {
    }
}
