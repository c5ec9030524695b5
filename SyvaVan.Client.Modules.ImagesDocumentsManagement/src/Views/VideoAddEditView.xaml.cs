/*
 * A MEF-exported add/edit control for videos whose imported view model becomes its DataContext, so
 * the XAML bindings drive the editing.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
	/// <summary>
	/// Interaction logic for VideoAddEditView.xaml
	/// </summary>
	[Export("VideoAddEditView")]
	public partial class VideoAddEditView : UserControl
	{
		public VideoAddEditView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// MEF injects the view model after construction. Assigning it replaces the DataContext for
		/// the whole control.
		/// </summary>
		[Import]
		public IVideoAddEditViewModel ViewModel
		{
			set { this.DataContext = value; }
		}
	}
}
