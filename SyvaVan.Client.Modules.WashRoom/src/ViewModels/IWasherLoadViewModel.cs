/*
 * Declares the two commands a washer load view binds to: one for active washers and one for
 * setting a note type.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IWasherLoadViewModel
    {
        System.Windows.Input.ICommand ActiveWashersCommand { get; }
        System.Windows.Input.ICommand SetNoteTypeCommand { get; }

    }
}
