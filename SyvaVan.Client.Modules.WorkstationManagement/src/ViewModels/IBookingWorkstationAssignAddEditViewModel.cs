namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
	using System.Windows.Input;

	using Microsoft.Practices.Prism.Commands;
	using SyvaVan.Client.Infrastructure.ViewModels;
	using SyvaVan.Common.TransferObjects.Admin;
	using SyvaVan.Common.TransferObjects.Bookings;
	using SyvaVan.Common.TransferObjects.Stock;

	/// <summary>
	/// View model to handle logic to assign a booking workstation
	/// </summary>
	public interface IBookingWorkstationAssignAddEditViewModel : IAddEditViewModel<BookingWorkstationDTO>, IEditableViewModel<BookingWorkstationDTO>, INavigationAwareViewModel
    {
		/// <summary>
		/// Save command specific to booking workstation assignment, exposed separately from the
		/// add/edit contracts this interface inherits.
		/// </summary>
		ICommand BookingSaveCommand { get; }
	}
}
