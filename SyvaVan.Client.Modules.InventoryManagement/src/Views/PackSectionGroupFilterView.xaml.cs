/*
 * MEF creates this control by its contract name and injects the view model into the ViewModel
 * property. The setter hands that view model to DataContext, which every XAML binding uses.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for PackSectionGroupFilterView.xaml
	/// </summary>
	[Export("PackSectionGroupFilterView")]
	public partial class PackSectionGroupFilterView : UserControl
	{
		public PackSectionGroupFilterView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IPackSectionGroupFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
