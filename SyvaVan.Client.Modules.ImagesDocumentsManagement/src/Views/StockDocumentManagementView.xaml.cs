/*
 * A MEF-exported stock document results view. The imported view model is its DataContext, and each
 * selection change in the results grid sends the selected rows to that view model.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	[Export("StockDocumentManagementView")]
	public partial class StockDocumentManagementView : UserControl
	{
		public StockDocumentManagementView()
		{
			InitializeComponent();
		}

		
		[Import]
		public IStockDocumentManagementViewModel ViewModel
		{
			set { this.DataContext = value; }
			// Casts DataContext back to the view model. It returns null before MEF has set the
			// import.
			get { return (IStockDocumentManagementViewModel) this.DataContext; }
		}

		/// <summary>
		/// Forwards the whole current selection on each change, so the view model is always working
		/// with the grid's selected rows.
		/// </summary>
		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IList selectedItems = resultsGrid.SelectedItems;

			ViewModel.SetSelectedResults(selectedItems);
		}
	}
}
