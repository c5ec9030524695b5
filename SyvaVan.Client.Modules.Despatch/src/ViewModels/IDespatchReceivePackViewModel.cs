/*
 * Commands for the receive-pack screen, plus a way to pass in the packs the user has selected.
 */
using System.Collections;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchReceivePackViewModel
    {
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
        ICommand CancelReceiveCommand { get; }
        ICommand ConfirmReceiveCommand { get; }
        ICommand AddPackToStoreLocationCommand { get; }

        /// <summary>
        /// Takes a non-generic IEnumerable, so an untyped selected-items collection can be passed
        /// straight in.
        /// </summary>
        void SetSelectedPacks(IEnumerable selection);
    }
}
