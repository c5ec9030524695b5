/*
 * Wiring for a named MEF export. The control loads its XAML, and the imported view model is stored
 * as DataContext, which has to be read to get the view model back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for UpdateAlertView.xaml
	/// </summary>
	[Export("UpdateAlertView")]
	public partial class UpdateAlertView : UserControl
	{
		public UpdateAlertView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IUpdateAlertViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
