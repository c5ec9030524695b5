/*
 * A MEF-exported filter control whose imported image-filter view model becomes its DataContext, so
 * its XAML bindings drive the filtering.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for PackImageManagementFilterView.xaml
	/// </summary>
	[Export("PackImageManagementFilterView")]
	public partial class PackImageManagementFilterView : UserControl
	{
		public PackImageManagementFilterView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set-only import. MEF assigns it after construction, which swaps the DataContext for the
		/// whole control.
		/// </summary>
		[Import]
		public ImagesDocumentsManagement.ViewModels.IPackImageManagementFilterViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
