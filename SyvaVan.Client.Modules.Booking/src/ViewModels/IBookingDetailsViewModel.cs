using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Add and edit screen for one booking. It approves or declines the booking, and adds, swaps or
    /// removes sets and loan kit orders.
    /// </summary>
    public interface IBookingDetailsViewModel : IAddEditViewModel<BookingFullDTO>
    {
        ICommand DeclineBookingCommand { get; }
        ICommand ApproveBookingCommand { get; }


        ICommand AddExtraSetFromInventoryCommand { get; }
        ICommand AddLoanKitOrderCommand { get; }

        ICommand RemoveSetCommand { get; }
        ICommand SwapFromInventoryCommand { get; }
        ICommand SwapForLoanKitOrderCommand { get; }
        ICommand RemoveLoanKitOrderCommand { get; }
        ICommand ChangePreferenceCommand { get; }
        ICommand ManageProcedureExtrasCommand { get; }
    }
}
