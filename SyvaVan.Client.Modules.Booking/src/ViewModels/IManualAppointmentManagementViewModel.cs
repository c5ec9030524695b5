/*
 * Describes the view model listing manual appointment headers under a ManualAppointmentFilterDTO,
 * with commands to filter, add and edit entries.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    public interface IManualAppointmentManagementViewModel : ISearchResultsViewModel<ManualAppointmentFilterDTO, ManualAppointmentHeaderDTO>
    {
        ICommand EditCommand { get; }
        ICommand AddCommand { get; }

        ICommand FilterCommand { get; }
    }
}
