/*
 * After InitializeComponent, MEF composition sets the imported view model. The setter stores it in
 * DataContext, the only place it is kept.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for ServiceSendView.xaml
	/// </summary>
	[Export("ServiceSendView")]
	public partial class ServiceSendView : UserControl
	{
		public ServiceSendView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IServiceSendViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
