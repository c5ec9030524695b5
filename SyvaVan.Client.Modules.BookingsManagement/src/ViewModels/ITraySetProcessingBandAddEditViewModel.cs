using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The tray set processing band add edit screen, as its view imports it.
    /// </summary>
    public interface ITraySetProcessingBandAddEditViewModel : IAddEditViewModel<TraySetProcessingBandFullDTO>
    {
    }
}
