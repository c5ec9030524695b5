/*
 * A MEF-exported results view. The imported view model becomes its DataContext, and every
 * selection change in the results grid passes the grid's selected rows back to that view model.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	[Export("PackDocumentManagementView")]
	public partial class PackDocumentManagementView : UserControl
	{
		public PackDocumentManagementView()
		{
			InitializeComponent();
		}

		
		[Import]
		public IPackDocumentManagementViewModel ViewModel
		{
			set { this.DataContext = value; }
			// Casts DataContext back to the view model type so the handler can call into it. It
			// returns null if no view model has been set yet.
			get { return (IPackDocumentManagementViewModel) this.DataContext; }
		}

		/// <summary>
		/// Hands over the grid's own SelectedItems list on each change, so with multiple selection
		/// the view model receives every selected row, not just the last one clicked.
		/// </summary>
		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IList selectedItems = resultsGrid.SelectedItems;

			ViewModel.SetSelectedResults(selectedItems);
		}
	}
}
