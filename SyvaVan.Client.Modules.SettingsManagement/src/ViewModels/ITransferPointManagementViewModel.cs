using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of TransferPointManagementViewModel.
    /// </summary>
    public interface ITransferPointManagementViewModel : ISearchResultsViewModel<TransferPointFilterDTO, TransferPointHeaderDTO>
    {
        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }

        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets the filter command.
        /// </summary>
        /// <value>The filter command.</value>
        ICommand FilterCommand { get; }

        /// <summary>
        /// Gets the print barcode command.
        /// </summary>
        /// <value>The print barcode command.</value>
        ICommand PrintBarcodeCommand { get; }
        
    }
}
