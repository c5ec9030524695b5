/*
 * Provides the control exported as "UpdateCommentManagementView", which binds to an imported view
 * model and relays grid selections to it. SelectedItems on resultsGrid is read-only and not a
 * dependency property, so the handler passes it to SetSelectedResults on every change, including
 * deselection.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

using DataGrid = System.Windows.Controls.DataGrid;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("UpdateCommentManagementView")]
    public partial class UpdateCommentManagementView : UserControl
    {
        public UpdateCommentManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IUpdateCommentManagementViewModel ViewModel
        {
            // Retrieves the view model by casting DataContext, so the cast throws if DataContext
            // was set to another type.
            get { return ((IUpdateCommentManagementViewModel)DataContext); }
            set { DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList SelectedItems = resultsGrid.SelectedItems;
            ViewModel.SetSelectedResults((IEnumerable)SelectedItems);
        }
    }
}
