using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of NonConformanceManagementViewModel.
    /// </summary>
    public interface INonConformanceManagementViewModel : ISearchResultsViewModel<NonConformanceReasonFilterDTO, NonConformanceReasonHeaderDTO>
    {
        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        ICommand AddCommand { get; }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        ICommand EditCommand { get; }

        /// <summary>
        /// Gets the print barcode command.
        /// </summary>
        /// <value>The print barcode command.</value>
        ICommand PrintBarcodeCommand { get; }
    }
}
