/*
 * Declares the single OK command that a washer-selection view binds to.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Services;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface ISelectWasherViewModel
    {
        System.Windows.Input.ICommand OKCommand { get; }

    }
}
