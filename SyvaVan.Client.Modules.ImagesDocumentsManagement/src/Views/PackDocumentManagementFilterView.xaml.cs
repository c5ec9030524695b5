/*
 * A MEF-exported filter control with no logic of its own: the imported filter view model becomes
 * its DataContext, and the XAML bindings do the rest.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for PackDocumentManagementFilterView.xaml
	/// </summary>
	[Export("PackDocumentManagementFilterView")]
	public partial class PackDocumentManagementFilterView : UserControl
	{
		public PackDocumentManagementFilterView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MEF sets this after construction. There is no getter, so code-behind cannot read the
		/// view model back through this property.
		/// </summary>
		[Import]
		public ImagesDocumentsManagement.ViewModels.IPackDocumentManagementFilterViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
