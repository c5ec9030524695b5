/*
 * Holds only wiring code. InitializeComponent builds the XAML, and MEF, after resolving the named
 * export, injects the view model, which the setter assigns as DataContext for all bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for FilterInventoryView.xaml
	/// </summary>
	[Export("FilterInventoryView")]
	public partial class FilterInventoryView : UserControl
	{
		public FilterInventoryView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IFilterInventoryViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
