/*
 * A MEF-exported video filter control whose imported view model becomes its DataContext, so its
 * XAML bindings drive the filtering.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for PackVideoManagementFilterView.xaml
	/// </summary>
	[Export("PackVideoManagementFilterView")]
	public partial class PackVideoManagementFilterView : UserControl
	{
		public PackVideoManagementFilterView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MEF injects the view model after the constructor runs. Setting it replaces the
		/// DataContext for the whole control.
		/// </summary>
		[Import]
		public ImagesDocumentsManagement.ViewModels.IPackVideoManagementFilterViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
