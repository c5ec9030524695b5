using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The import consultant preferences screen, as its view imports it.
    /// </summary>
    public interface IImportConsultantPreferencesViewModel : IAddEditViewModel<ImportConsultantPreferenceDTO>
    {
    }
}
