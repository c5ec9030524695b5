/*
 * A MEF-exported stock document filter control whose imported view model becomes its DataContext,
 * so its XAML bindings drive the filtering.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for StockDocumentManagementFilterView.xaml
	/// </summary>
	[Export("StockDocumentManagementFilterView")]
	public partial class StockDocumentManagementFilterView : UserControl
	{
		public StockDocumentManagementFilterView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MEF injects this after the constructor. There is no getter, so the code-behind cannot
		/// read the view model back.
		/// </summary>
		[Import]
		public ImagesDocumentsManagement.ViewModels.IStockDocumentManagementFilterViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
