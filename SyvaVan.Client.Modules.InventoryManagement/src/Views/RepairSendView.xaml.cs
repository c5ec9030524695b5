/*
 * A named MEF export of a user control. The composed view model is set through a write-only import
 * and kept only as the control's DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for RepairSendView.xaml
	/// </summary>
	[Export("RepairSendView")]
	public partial class RepairSendView : UserControl
	{
		public RepairSendView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IRepairSendViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
