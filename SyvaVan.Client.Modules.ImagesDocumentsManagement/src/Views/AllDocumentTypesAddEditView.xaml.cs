/*
 * A MEF-exported user control that binds its XAML to the add/edit view model MEF imports, by
 * making that view model its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	[Export("AllDocumentTypesAddEditView")]
	public partial class AllDocumentTypesAddEditView : UserControl
	{
		public AllDocumentTypesAddEditView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set-only. MEF fills this import after the constructor has run, so the bindings built by
		/// InitializeComponent pick up the view model when it arrives.
		/// </summary>
		[Import]
		public IAllDocumentTypesAddEditViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
