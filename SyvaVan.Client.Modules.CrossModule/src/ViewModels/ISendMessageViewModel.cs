/*
 * Declares the send-message view model as an add-edit view model over ModuleMessageDTO, adding an
 * OK command; the add-edit members come from IAddEditViewModel.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the SendMessageViewModel.
    /// </summary>
    public interface ISendMessageViewModel : IAddEditViewModel<ModuleMessageDTO>
    {
        ICommand OKCommand { get; }
    }
}
