/*
 * Add/edit view model for a LoanKitFullDTO, with commands to add, edit, remove and approve its
 * sets.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Loan;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    public interface ILoanKitOrderEditViewModel : IAddEditViewModel<LoanKitFullDTO>
    {
        ICommand AddSetCommand { get; }
        ICommand EditSetCommand { get; }
        ICommand RemoveSetCommand { get; }
        ICommand ApproveSetCommand { get; }
    }
}
