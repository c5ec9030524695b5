using System.Windows.Input; 
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the InspectionViewModel.
    /// </summary>
    public interface IInspectionViewModel 
    {
        /// <summary>
        /// Gets the edit quantity command.
        /// </summary>
        /// <value>
        /// The edit quantity command.
        /// </value>
        ICommand EditQuantityCommand { get; }

        /// <summary>
        /// Gets the remove item command.
        /// </summary>
        /// <value>
        /// The remove item command.
        /// </value>
        ICommand RemoveItemCommand { get; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        ICommand CancelCommand { get; }

        /// <summary>
        /// Gets the inspection command.
        /// </summary>
        /// <value>
        /// The inspection command.
        /// </value>
        ICommand InspectionCommand { get; }

    }
}
