/*
 * Trolley load contract with commands to edit a quantity and remove a pack.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchTrolleyLoadViewModel
    {
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
    }
}
