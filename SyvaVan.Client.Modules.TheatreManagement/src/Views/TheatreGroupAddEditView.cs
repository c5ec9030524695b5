/*
 * A XAML user control that MEF exports as "TheatreGroupAddEditView". Once MEF sets the imported
 * view model, it is the control's binding source.
 */
using System.Windows.Controls;
using System.Windows.Markup;

using Microsoft.Practices.Prism.Logging;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
	[Export("TheatreGroupAddEditView")]
	public partial class TheatreGroupAddEditView : UserControl
	{
		#region Constructor
		public TheatreGroupAddEditView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF assigns this after InitializeComponent has run, so the bindings have no source until
		/// the setter places the view model in DataContext.
		/// </summary>
		[Import]
		public ITheatreGroupAddEditViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
