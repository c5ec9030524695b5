/*
 * A user control with no logic of its own beyond wiring: MEF exports it by name and injects its
 * view model, which becomes the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for ReplaceStockView.xaml
	/// </summary>
	[Export("ReplaceStockView")]
	public partial class ReplaceStockView : UserControl
	{
		public ReplaceStockView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IReplaceStockViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
