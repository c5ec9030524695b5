/*
 * Menu item contract exposing a single command that shows the loan kit view.
 */
using System.Windows.Input;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowLoanKitCommand { get; }
    }
}
