/*
 * Contract made only of command properties for a transport route view: cancelling or issuing a
 * load, adding trolleys or packs, removing packs, and filtering.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchTransportRouteViewModel
    {
        #region Commands

        ICommand CancelLoadCommand { get; }
        ICommand IssueLoadCommand { get; }
        ICommand AddTrolleyCommand { get; }
        ICommand AddLoadedTrolleyCommand { get; }
        ICommand AddPackCommand { get; }
        ICommand RemovePackCommand { get; }

        ICommand FilterCommand { get; }

        #endregion
    }
}
