/*
 * Declares the washer unload view's commands for active washers, setting a note type and adding a
 * printout image.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IWasherUnloadViewModel
    {
        System.Windows.Input.ICommand ActiveWashersCommand { get; }
        System.Windows.Input.ICommand SetNoteTypeCommand { get; }
        System.Windows.Input.ICommand AddPrintoutImageCommand { get; }

    }
}
