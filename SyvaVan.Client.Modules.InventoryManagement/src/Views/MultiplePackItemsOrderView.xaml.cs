/*
 * Lets the user reorder pack items by dragging rows of a DataGrid. On mouse press, the row under
 * the pointer is found by testing each generated row's bounds. Its index goes into prevRowIndex,
 * and a Move drag starts with that item. On drop, the target row is found the same way, the item
 * is moved within the view model's PackItems, SortOrder is renumbered from 1, and
 * MovePackItemUpdate is called. The Drop handler relies on the press having set prevRowIndex
 * first.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System;
using System.Windows.Controls.Primitives;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("MultiplePackItemsOrderView")]
    public partial class MultiplePackItemsOrderView : UserControl
    {
        /// <summary>
        /// Index of the row being dragged, or -1 if none. It is written on each mouse press and
        /// read when the drop happens.
        /// </summary>
        private int prevRowIndex = -1;

        public MultiplePackItemsOrderView()
        {
            this.InitializeComponent();
            this.dataGridPackItems.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(dataGridPackItems_PreviewMouseLeftButtonDown);
            this.dataGridPackItems.Drop += new DragEventHandler(dataGridPackItems_Drop);
        }

        
        [Import]
        public IMultiplePackItemsOrderViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

		void dataGridPackItems_Drop(object sender, DragEventArgs e)
		{
			// Finds the drop row using the same bounds test, with the drop event's pointer
			// coordinates.
			int currentIndex = GetDataGridItemCurrentRowIndex(new GetDragDropPosition(e.GetPosition));

			// Nothing moves if either row was not found or the item is dropped back onto its own
			// row.
			if (prevRowIndex < 0)
				return;
			if (currentIndex < 0)
				return;
			if (currentIndex == prevRowIndex)
				return;

			// PackItems is indexed by grid row numbers, so its order must match the order of the
			// grid's rows.
			var items = ((IMultiplePackItemsOrderViewModel)this.DataContext).PackItems;

			var movingItem = items[prevRowIndex];

			items.RemoveAt(prevRowIndex);

			movingItem.SortOrder = currentIndex + 1;

			// The insert index counts positions after the removal. For example, with A,B,C,D,
			// dragging row 0 onto row 2 gives B,C,D and then B,C,A,D, so A takes the target row's
			// position.
			items.Insert(currentIndex, movingItem);

			// Every SortOrder is rewritten to equal its list position plus one. This keeps the
			// numbers 1-based and without gaps.
			for (int i = 0; i < items.Count; i++)
				items[i].SortOrder = i + 1;

            ((IMultiplePackItemsOrderViewModel)this.DataContext).MovePackItemUpdate();
		}

        void dataGridPackItems_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press that is not on any row sets -1, so no drag starts and a later drop is
            // ignored.
            prevRowIndex = GetDataGridItemCurrentRowIndex(new GetDragDropPosition(e.GetPosition));
            if (prevRowIndex < 0)
                return;
            dataGridPackItems.SelectedIndex = prevRowIndex;
            PackItemDTO selectedEmployee = dataGridPackItems.Items[prevRowIndex] as PackItemDTO;
            if (selectedEmployee == null)
                return;
            DragDropEffects dragdropeffects = DragDropEffects.Move;
            // DoDragDrop blocks until the drag ends, so the Drop handler runs before this returns.
            // If the drop was accepted, the dragged item is selected again.
            if (DragDrop.DoDragDrop(dataGridPackItems, selectedEmployee, dragdropeffects) != DragDropEffects.None)
            {
                dataGridPackItems.SelectedItem = selectedEmployee;
            }
        }

        /// <summary>
        /// The bounds are in the row's own coordinates, and pos gives the pointer relative to that
        /// same row, so the two can be compared directly. A null row counts as a miss.
        /// </summary>
        private bool IsTheMouseOnTargetRow(Visual theTarget, GetDragDropPosition pos)
        {
            if (theTarget != null)
            {
                Rect posBounds = VisualTreeHelper.GetDescendantBounds(theTarget);
                Point mousePos = pos((IInputElement)theTarget);
                return posBounds.Contains(mousePos);
            }
            return false;
        }

        private DataGridRow GetDataGridRowItem(int index)
        {
            // Until container generation finishes, no row counts as hit. Rows with no container
            // also give null and count as misses.
            if (dataGridPackItems.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return null;
            return dataGridPackItems.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        private int GetDataGridItemCurrentRowIndex(GetDragDropPosition pos)
        {
            int curIndex = -1;
            // The scan checks rows from the top and the first hit wins. If no row is hit, the
            // result stays -1.
            for (int i = 0; i < dataGridPackItems.Items.Count; i++)
            {
                DataGridRow itmRow = GetDataGridRowItem(i);
                if (IsTheMouseOnTargetRow(itmRow, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        /// <summary>
        /// After a binding pushes a value to its source, the grid scrolls to its last item. An
        /// empty grid is skipped.
        /// </summary>
        private void DataGrid_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (sender is DataGrid)
            {
                DataGrid myDataGrid = sender as DataGrid;
                if (myDataGrid == null || myDataGrid.Items == null || myDataGrid.Items.Count == 0)
                    return;

                // The layout is updated first so that any new rows are measured before the grid
                // scrolls to the last one.
                myDataGrid.UpdateLayout();
                myDataGrid.ScrollIntoView(myDataGrid.Items.GetItemAt(myDataGrid.Items.Count - 1));
            }
        }




    }
}
