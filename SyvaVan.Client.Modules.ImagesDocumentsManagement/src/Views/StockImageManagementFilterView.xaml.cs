/*
 * A MEF-exported stock image filter control whose imported view model becomes its DataContext, so
 * its XAML bindings drive the filtering.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for StockImageManagementFilterView.xaml
	/// </summary>
	[Export("StockImageManagementFilterView")]
	public partial class StockImageManagementFilterView : UserControl
	{
		public StockImageManagementFilterView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set-only import. MEF fills it after construction, swapping the DataContext for the whole
		/// control.
		/// </summary>
		[Import]
		public ImagesDocumentsManagement.ViewModels.IStockImageManagementFilterViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
