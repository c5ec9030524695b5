/*
 * A MEF-exported user control whose view model arrives by property import. There is no getter, so
 * the only way back to the view model is this control's DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
	/// <summary>
	/// Interaction logic for ImportCSVPackView.xaml
	/// </summary>
	[Export("ImportCSVPackView")]
	public partial class ImportCSVPackView : UserControl
	{
		public ImportCSVPackView()
		{
			this.InitializeComponent();
		}

		[Import]
		public IImportCSVPackViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
	}
}
