using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The booking module settings edit screen, as its view imports it.
    /// </summary>
    public interface IBookingModuleSettingsEditViewModel : IAddEditViewModel<BookingsModuleSettingsDTO>
    {
    }
}
