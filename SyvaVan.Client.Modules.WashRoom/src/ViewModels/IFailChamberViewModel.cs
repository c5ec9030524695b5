/*
 * Declares the two commands a fail-chamber view binds to: one to fail the chamber and one to
 * cancel.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IFailChamberViewModel
    {
        System.Windows.Input.ICommand FailChamberCommand { get; }
        System.Windows.Input.ICommand CancelCommand { get; }

    }
}
