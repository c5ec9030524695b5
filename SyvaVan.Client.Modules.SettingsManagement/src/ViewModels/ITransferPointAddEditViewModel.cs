using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of TransferPointAddEditViewModel.
    /// </summary>
    public interface ITransferPointAddEditViewModel : IAddEditViewModel<TransferPointFullDTO>
    {
        /// <summary>
        /// Gets the GenerateGLN command.
        /// </summary>
        /// <value>The GenerateGLN command.</value>
        ICommand GenerateGLNCommand { get; }
    }
}
