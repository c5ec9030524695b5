/*
 * Contract exposing one confirmation command for choosing a cost centre.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchSelectCostCentreViewModel
    {
        ICommand OKCommand { get; }
    }
}
