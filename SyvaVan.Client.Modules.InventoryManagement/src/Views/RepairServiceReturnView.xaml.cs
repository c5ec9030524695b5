/*
 * The constructor builds the control's XAML. MEF then supplies the view model through the imported
 * setter, which makes it the DataContext that the bindings resolve against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for RepairServiceReturnView.xaml
	/// </summary>
	[Export("RepairServiceReturnView")]
	public partial class RepairServiceReturnView : UserControl
	{
		public RepairServiceReturnView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IRepairServiceReturnViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
