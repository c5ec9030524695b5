/*
 * Wiring for a MEF-exported user control. The constructor builds the XAML, and the imported view
 * model is assigned as DataContext through a property that has no getter.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for PackSectionGroupAddEditView.xaml
	/// </summary>
	[Export("PackSectionGroupAddEditView")]
	public partial class PackSectionGroupAddEditView : UserControl
	{
		public PackSectionGroupAddEditView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IPackSectionGroupAddEditViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
