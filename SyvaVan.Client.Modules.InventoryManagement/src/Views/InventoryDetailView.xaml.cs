/*
 * Lets the user reorder the pack item grid by dragging a row, and feeds grid selection and
 * scrolling back to the view model. A left mouse press on a row of dataGridPackItems, without
 * Ctrl, stores its index in prevRowIndex and starts a move drag. The Drop handler then finds the
 * row under the pointer by testing each generated row's bounds, moves the item in PackItems,
 * renumbers every SortOrder from 1 and calls MovePackItemUpdate. Selection changes and the Loaded
 * event pass the grid's SelectedItems to SetSelectedPackItems.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    /// <summary>
    /// Interaction logic for InventoryDetailView.xaml
    /// </summary>
    [Export("InventoryDetailView")]
    public partial class InventoryDetailView : UserControl
    {
        /// <summary>
        /// Index of the row a drag started from; -1 until a row is pressed, and a negative value
        /// makes Drop do nothing.
        /// </summary>
        int prevRowIndex = -1;

        [Import]
        public IInventoryDetailViewModel ViewModel
        {
            get
            {
                return this.DataContext as IInventoryDetailViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public InventoryDetailView()
        {
            InitializeComponent();
            dataGridPackItems.Drop += new DragEventHandler(dataGridPackItems_Drop);
        }

        private void dataGridPackItems_Drop(object sender, DragEventArgs e)
        {
            // Nothing happens when no drag source was recorded, the pointer is over no row, or the
            // item is dropped on its own row.
            if (prevRowIndex < 0)
                        return;
            int index = this.GetDataGridItemCurrentRowIndex(e.GetPosition);
            if (index < 0)
                return;
            if (index == prevRowIndex)
                return;

            var vm = this.DataContext as IInventoryDetailViewModel;
            var items = vm.PackItems;
            
            // Example: rows A,B,C,D dragged from 0 to 2 become B,C,A,D after RemoveAt and Insert,
            // and the loop renumbers them 1 to 4.
            var movedItem = items[prevRowIndex] as InventoryDetailViewModel.PackItemViewModel;

            items.RemoveAt(prevRowIndex);
            movedItem.Model.SortOrder = index + 1;
            items.Insert(index, movedItem);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Model.SortOrder = i + 1;
            }

            // The view model is told only after the collection and sort orders are final.
            vm.MovePackItemUpdate();
        }

        private void DataGridRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((sender is System.Windows.Controls.DataGridRow))
            {
                var item = sender as DataGridRow;
                if (item is DataGridRow && item.FindVisualParent<DataGrid>().Name == "dataGridPackItems")
                {
                    // Holding either Ctrl key skips the drag, leaving the click to the grid's own
                    // selection handling.
                    if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        prevRowIndex = item.GetIndex();
                        if (prevRowIndex < 0)
                            return;
                        dataGridPackItems.SelectedIndex = prevRowIndex;
                        var selectedItem = dataGridPackItems.Items[prevRowIndex] as InventoryDetailViewModel.PackItemViewModel;
                        if (selectedItem == null)
                            return;
                        DragDropEffects dragdropeffects = DragDropEffects.Move;
                        // DoDragDrop blocks until the drag ends and the Drop handler runs during
                        // it; after any completed move the dragged item is selected again.
                        if (DragDrop.DoDragDrop(this.dataGridPackItems, selectedItem, dragdropeffects) != DragDropEffects.None)
                        {
                            // reset selected item
                            dataGridPackItems.SelectedItem = selectedItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the pointer position, taken relative to the row, with the row's descendant
        /// bounds in the same coordinates; a null row counts as a miss.
        /// </summary>
        private bool IsTheMouseOnTargetRow(Visual theTarget, GetDragDropPosition pos)
        {
            if (theTarget != null)
            {
                System.Windows.Rect posBounds = VisualTreeHelper.GetDescendantBounds(theTarget);
                System.Windows.Point theMousePos = pos((IInputElement)theTarget);
                return posBounds.Contains(theMousePos);
            }
            return false;
        }


        private DataGridRow GetDataGridRowItem(int index)
        {
            // While containers are still being generated no row is returned, so a drop then
            // resolves to no index and is ignored; ContainerFromIndex also gives null for items
            // without a container.
            if (dataGridPackItems.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return dataGridPackItems.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        private int GetDataGridItemCurrentRowIndex(GetDragDropPosition pos)
        {
            // Scans rows top to bottom and stops at the first one under the pointer; -1 means
            // none.
            int curIndex = -1;
            for (int i = 0; i < dataGridPackItems.Items.Count; i++)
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

        private void DataGrid_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (sender is System.Windows.Controls.DataGrid)
            {
                var g = sender as System.Windows.Controls.DataGrid;
                // Scrolling happens only for a non-empty grid whose Tag is set: a Tag reading
                // "True" scrolls to the last item, anything else to the first.
                if (null != g && null != g.Items && g.Items.Count > 0 && null != g.Tag)
                {
                    int index = 0;
                    if (g.Tag.ToString() == true.ToString())
                    {
                        index = g.Items.Count - 1;
                    }
                    // Layout is updated first so rows added by the source update exist before
                    // ScrollIntoView.
                    g.UpdateLayout();
                    g.ScrollIntoView(g.Items.GetItemAt(index));
                }
            }
        }

        void dataGridPackItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList items = dataGridPackItems.SelectedItems;

            this.ViewModel.SetSelectedPackItems(items);
        }

        private void dataGridPackItems_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing the selection on load and passing the now empty list resets the view
            // model's selected pack items.
            dataGridPackItems.SelectedItems.Clear();
            this.ViewModel.SetSelectedPackItems(dataGridPackItems.SelectedItems);
        }
    }
}
