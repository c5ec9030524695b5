/*
 * Declares the two commands a patient ID add/edit view binds to, one for entering the ID and one
 * for confirming it.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IWashAreaPatientIdAddEditViewModel
    {
        System.Windows.Input.ICommand PatientIdEnterCommand { get; }
        System.Windows.Input.ICommand ConfirmIdEnterCommand { get; }

    }
}
