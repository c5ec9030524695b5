using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The consultant preferences filter screen, as its view imports it.
    /// </summary>
    public interface IConsultantPreferencesFilterViewModel : IEditFilterSearchViewModel<ConsultantPreferenceFilterDTO>
    {
    }
}
