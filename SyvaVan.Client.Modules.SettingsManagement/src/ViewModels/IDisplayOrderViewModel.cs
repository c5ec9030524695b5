using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Screen model for reordering items. The order of Items is the display order, and the move
    /// commands act on the current selection. The view passes that selection in through
    /// SetSelectedItems because it comes as an untyped IEnumerable. MoveItemUpdate is the member
    /// named for applying a move to the order.
    /// </summary>
    public interface IDisplayOrderViewModel
    {
        /// <summary>
        /// Gets the move up command.
        /// </summary>
        /// <value>
        /// The move up command.
        /// </value>
        ICommand MoveUpCommand { get; }
        /// <summary>
        /// Gets the move down command.
        /// </summary>
        /// <value>
        /// The move down command.
        /// </value>
        ICommand MoveDownCommand { get; }
        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        ObservableCollection<DisplayOrderItemDTO> Items { get; set; }
        /// <summary>
        /// Moves the item update.
        /// </summary>
        void MoveItemUpdate();
        /// <summary>
        /// Gets or sets the selected pack items.
        /// </summary>
        /// <value>
        /// The selected pack items.
        /// </value>
        IEnumerable<DisplayOrderItemDTO> SelectedPackItems { get; set; }
        /// <summary>
        /// Sets the selected items.
        /// </summary>
        /// <param name="selection">The selection.</param>
        void SetSelectedItems(IEnumerable selection);
    }
   
}
