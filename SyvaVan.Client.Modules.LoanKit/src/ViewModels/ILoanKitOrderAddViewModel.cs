/*
 * Declares the loan kit order add screen: the add/edit model over LoanKitFullDTO, plus a status
 * change command and an interaction request for editing status.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// Creates a loan kit order.
    /// </summary>
    public interface ILoanKitOrderAddViewModel : IAddEditViewModel<LoanKitFullDTO>
    {
        ICommand ChangeStatusCommand { get; }

        IInteractionRequest EditLoanKitStatus { get; }
    }
}
