/*
 * Lets the user reorder display-order items by dragging rows of the dataGridItems grid. A left
 * press on a row records its index in prevRowIndex and starts a move drag. The Drop handler runs
 * inside that drag. It finds the row under the pointer by hit-testing each generated row
 * container, moves the item in the view model's Items list, renumbers every DisplayOrder from 1
 * and calls MoveItemUpdate. Grid selection changes are passed to the view model, and binding
 * source updates scroll a grid to its first or last item.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Common.TransferObjects.Admin;
using System.Windows.Media;
using Microsoft.Practices.Prism.Logging;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("DisplayOrderView")]
    public partial class DisplayOrderView : UserControl
    {
        /// <summary>
        /// Index of the row the drag started from; -1 until a row has been pressed, and drops are
        /// ignored while it is negative.
        /// </summary>
        private int prevRowIndex = -1;

        public DisplayOrderView()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, which creates dataGridItems.
            dataGridItems.Drop += new DragEventHandler(dataGridItems_Drop);
        }

        [Import]
        public IDisplayOrderViewModel ViewModel
        {
            get { return (IDisplayOrderViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Drops with no recorded source row, no row under the pointer, or the same row as the
        /// source leave the list unchanged.
        /// </summary>
        private void dataGridItems_Drop(object sender, DragEventArgs e)
        {
            if (prevRowIndex < 0)
	            return;

            int index = this.GetDataGridItemCurrentRowIndex(e.GetPosition);
            if (index < 0)
                return;

            if (index == prevRowIndex)
                return;

            // Example: with items A,B,C,D, dragging A (index 0) onto row 2 removes A to give
            // B,C,D, inserts at 2 to give B,C,A,D, and the loop renumbers them 1 to 4.
            var items = ViewModel.Items;
            var temp_object = items[prevRowIndex];
            items.RemoveAt(prevRowIndex);
            temp_object.DisplayOrder = index + 1;
            items.Insert(index, temp_object);

            // Update the indices
            for (var i = 0; i < items.Count; ++i)
            {
                // DisplayOrder is rewritten as position plus one, so it stays a gapless 1-based
                // sequence matching list order.
                items[i].DisplayOrder = i + 1;
            }

            // The view model is notified only after the whole list has been renumbered.
            ViewModel.MoveItemUpdate();
        }

        /// <summary>
        /// Starts a drag from a pressed row of dataGridItems; DoDragDrop blocks until the drag
        /// ends, so dataGridItems_Drop runs before it returns.
        /// </summary>
        private void DataGridRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is DataGridRow)
            {
                DataGridRow rowItem = sender as DataGridRow;
                if (rowItem != null)
                {
                    DataGrid parentElement = UIElementHelper.FindVisualParent<DataGrid>(rowItem);
                    if (parentElement.Name == "dataGridItems")
                    {
                        // With Ctrl held no drag starts and the event is not marked handled, so
                        // the grid processes the click as usual.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                            Keyboard.IsKeyDown(Key.RightCtrl))
                            return;

                        // GetIndex gives -1 for a row not tied to an item, which ends the handler
                        // without a drag.
                        prevRowIndex = rowItem.GetIndex();
                        if (prevRowIndex < 0)
                            return;

                        dataGridItems.SelectedIndex = prevRowIndex;

                        DisplayOrderItemDTO selectedItem = dataGridItems.Items[prevRowIndex] as DisplayOrderItemDTO;
                        if (selectedItem == null)
		                	return;

                        DragDropEffects dragdropeffects = DragDropEffects.Move;
                        // Only the move effect is offered; if a target accepted the drop, the
                        // dragged item is selected again.
                        if (DragDrop.DoDragDrop(dataGridItems, selectedItem, dragdropeffects) != DragDropEffects.None)
                        {
                            dataGridItems.SelectedItem = selectedItem;
                        }
                    }
                }
               
            }
        }

        /// <summary>
        /// Both the descendant bounds and the pointer position are taken in the row's own
        /// coordinates, so no conversion is needed; a null row counts as a miss.
        /// </summary>
        private bool IsTheMouseOnTargetRow(Visual theTarget, GetDragDropPosition pos)
        {
            if (theTarget != null)
            {
                Rect posBounds = VisualTreeHelper.GetDescendantBounds(theTarget);
                Point theMousePos = pos((IInputElement)theTarget);
                return posBounds.Contains(theMousePos);
            }
            return false;
        }

        /// <summary>
        /// Returns null until row containers are generated, and for rows with no realized
        /// container, so such rows can never be drop targets.
        /// </summary>
        private DataGridRow GetDataGridRowItem(int index)
        {
            if (dataGridItems.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return dataGridItems.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        /// <summary>
        /// Scans every item in order and returns the first row whose bounds hold the pointer, or -1
        /// if none does.
        /// </summary>
        private int GetDataGridItemCurrentRowIndex(GetDragDropPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < dataGridItems.Items.Count; i++)
            {
                DataGridRow itm = GetDataGridRowItem(i);
                if (IsTheMouseOnTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        /// <summary>
        /// After a binding source update, scrolls to the last item when the grid's Tag reads "True"
        /// (a bool true or that string), otherwise to the first; empty grids and grids without a
        /// Tag are skipped.
        /// </summary>
        private void DataGrid_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (sender is DataGrid)
            {
                DataGrid gridView = sender as DataGrid;
                if (gridView == null)
                    return;

                if (gridView.Items == null)
                    return;

                if (gridView.Items.Count == 0)
                    return;

                if (gridView.Tag == null)
                    return;

                int indx = 0;
                if (gridView.Tag.ToString() == true.ToString())
                {
                    indx = gridView.Items.Count - 1;
                }
                // Layout is updated first so rows for newly added items exist before
                // ScrollIntoView.
                gridView.UpdateLayout();
                gridView.ScrollIntoView(gridView.Items.GetItemAt(indx));
            }
        }

        /// <summary>
        /// Hands the grid's live SelectedItems collection to the view model on every selection
        /// change.
        /// </summary>
        private void dataGridItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ulSelectedItems = dataGridItems.SelectedItems;
            ViewModel.SetSelectedItems(ulSelectedItems);
        }
    }

    /// <summary>
    /// Same signature as DragEventArgs.GetPosition, so e.GetPosition can be passed where a
    /// pointer-position source is needed.
    /// </summary>
    public delegate Point GetDragDropPosition(IInputElement theElement);
}
