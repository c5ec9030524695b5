/*
 * A user control exported to MEF under a string name. Its view model is set by import into a
 * setter-only property and becomes the DataContext that drives the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for UpdateAlertFilterView.xaml
	/// </summary>
	[Export("UpdateAlertFilterView")]
	public partial class UpdateAlertFilterView : UserControl
	{
		public UpdateAlertFilterView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IUpdateAlertFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
