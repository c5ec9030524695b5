/*
 * Adds patient id entry and confirmation commands to the generic add/edit contract for
 * PatientIdDTO records.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface IPatientIdAddEditViewModel : IAddEditViewModel<PatientIdDTO>
    {
        ICommand PatientIdEnterCommand { get; }
        ICommand ConfirmIdEnterCommand { get; }
    }
}
