/*
 * Declares the single OK command that a washer out-of-service view binds to.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IWasherOutOfServiceViewModel
    {
        System.Windows.Input.ICommand OKCommand { get; }

    }
}
