/*
 * The XAML loads in the constructor. MEF then sets the imported view model through a setter-only
 * property that stores it as DataContext, which is what the bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for DuplicateInventoryView.xaml
	/// </summary>
	[Export("DuplicateInventoryView")]
	public partial class DuplicateInventoryView : UserControl
	{
		public DuplicateInventoryView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IDuplicateInventoryViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
