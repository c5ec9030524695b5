/*
 * Declares the four commands a compliance filter view model exposes for choosing speciality,
 * transfer point, position tree and item type.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Compliance.ViewModels
{
    public interface IComplianceFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectTransferPointCommand { get; }
        ICommand SelectPositionTreeCommand { get; }
        ICommand SelectItemTypeCommand { get; }
    }
}
