/*
 * Declares the commands a return-pack view binds to: edit quantity or patient ID, remove a pack,
 * cancel or complete the return, and add packs from an invoice.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IReturnPackViewModel
    {
        System.Windows.Input.ICommand EditQuantityCommand { get; }
        System.Windows.Input.ICommand EditPatientIdCommand { get; }
        System.Windows.Input.ICommand RemovePackCommand { get; }
        System.Windows.Input.ICommand CancelReturnCommand { get; }
        System.Windows.Input.ICommand ReturnPackCommand { get; }
        System.Windows.Input.ICommand AddFromInvoiceCommand { get; }

    }
}
