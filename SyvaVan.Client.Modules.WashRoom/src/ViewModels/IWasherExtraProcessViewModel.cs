/*
 * Declares commands for a washer extra-process view: cancel the extra process, step the cycle down
 * or up, and add a printout image.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IWasherExtraProcessViewModel
    {
        System.Windows.Input.ICommand CancelExtraProcessCommand { get; }
        System.Windows.Input.ICommand CycleDecreaseCommand { get; }
        System.Windows.Input.ICommand CycleIncreaseCommand { get; }
        System.Windows.Input.ICommand AddPrintoutImageCommand { get; }

    }
}
