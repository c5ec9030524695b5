using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Commands for the screen that adds a non-conformance.
    /// </summary>
    public interface INonConformanceAddViewModel
    {
        /// <summary>
        /// Gets the locate pack command.
        /// </summary>
        /// <value>
        /// The locate pack command.
        /// </value>
        ICommand LocatePack { get; }

        /// <summary>
        /// Gets the pack items command.
        /// </summary>
        /// <value>
        /// The pack items command.
        /// </value>
        ICommand PackItemsCommand { get; }

        /// <summary>
        /// Gets the print cover sheet command.
        /// </summary>
        /// <value>
        /// The print cover sheet command.
        /// </value>
        ICommand PrintCoverSheetCommand { get; }
    }
}
