/*
 * Declares the commands a manual wash view binds to: editing an item's quantity, removing an item,
 * cancelling, and starting the manual wash.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IManualWashViewModel
    {
        System.Windows.Input.ICommand EditQuantityCommand { get; }
        System.Windows.Input.ICommand RemoveItemCommand { get; }
        System.Windows.Input.ICommand CancelCommand { get; }
        System.Windows.Input.ICommand ManualWashCommand { get; }

    }
}
