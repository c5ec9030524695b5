/*
 * Filter view model contract exposing commands to pick a reason for loan, suppliers and an
 * orderer.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    public interface ILoanKitModuleFilterViewModel
    {
        ICommand SelectReasonForLoanCommand { get; }
        ICommand SelectSuppliersCommand { get; }
        ICommand SelectOrderedByCommand { get; }
    }
}
