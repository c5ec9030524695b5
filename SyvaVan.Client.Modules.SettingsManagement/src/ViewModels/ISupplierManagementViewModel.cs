using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Defines the public members of SupplierManagementViewModel.
    /// </summary>
    public interface ISupplierManagementViewModel : ISearchResultsViewModel<SupplierFilterDTO, SupplierHeaderDTO>
    {
        /// <summary>
        /// Gets the Filter Supplier command.
        /// </summary>
        /// <value>The Filter Supplier command.</value>
        ICommand FilterSupplierCommand { get; }
        
        /// <summary>
        /// Gets the Add Supplier command.
        /// </summary>
        /// <value>The Add Supplier command.</value>
        ICommand AddSupplierCommand { get; }

        /// <summary>
        /// Gets the Edit Supplier command.
        /// </summary>
        /// <value>The Edit Supplier command.</value>
        ICommand EditSupplierCommand { get; }

    }
}
