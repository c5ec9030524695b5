/*
 * A MEF-exported add/edit control for stock images. The imported view model becomes its
 * DataContext, and the XAML bindings carry out the editing.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for StockImageAddEditView.xaml
	/// </summary>
	[Export("StockImageAddEditView")]
	public partial class StockImageAddEditView : UserControl
	{
		public StockImageAddEditView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MEF sets this after the constructor runs. Assigning it replaces the DataContext for
		/// every binding.
		/// </summary>
		[Import]
		public IStockImageAddEditViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
