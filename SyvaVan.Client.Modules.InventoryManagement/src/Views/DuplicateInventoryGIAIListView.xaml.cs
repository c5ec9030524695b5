/*
 * A user control exported to MEF by contract name. Composition passes the view model to the
 * write-only ViewModel property, which makes it the DataContext, so code needing it later must
 * read DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for DuplicateInventoryGIAIListView.xaml
	/// </summary>
	[Export("DuplicateInventoryGIAIListView")]
	public partial class DuplicateInventoryGIAIListView : UserControl
	{
		public DuplicateInventoryGIAIListView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IDuplicateInventoryGIAIListViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
