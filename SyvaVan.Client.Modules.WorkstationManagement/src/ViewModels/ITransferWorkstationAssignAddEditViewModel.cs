namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
	using System.Windows.Input;

	using Microsoft.Practices.Prism.Commands;
	using SyvaVan.Client.Infrastructure.ViewModels;
	using SyvaVan.Common.TransferObjects.Bookings;
	using SyvaVan.Common.TransferObjects.Stock;
	using SyvaVan.Common.TransferObjects.Transfer;

	/// <summary>
	/// View model to handle logic to assign a transfer workstation
	/// </summary>
    public interface ITransferWorkstationAssignAddEditViewModel : IAddEditViewModel<TransferWorkstationDTO>, IEditableViewModel<TransferWorkstationDTO>, INavigationAwareViewModel
	{
		/// <summary>
		/// Save command specific to transfer workstation assignment, exposed separately from the
		/// add/edit contracts this interface inherits.
		/// </summary>
		ICommand TransferSaveCommand { get; }
    }
}
