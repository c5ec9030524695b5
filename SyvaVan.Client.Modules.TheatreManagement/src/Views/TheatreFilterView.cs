/*
 * A XAML user control that MEF exports as "TheatreFilterView". Once composed, its bindings read
 * from the imported filter view model.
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
	[Export("TheatreFilterView")]
	public partial class TheatreFilterView : UserControl
	{
		#region Constructor
		public TheatreFilterView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// This property is write-only: MEF supplies the view model after construction, and it
		/// becomes the DataContext that every binding in the control inherits.
		/// </summary>
		[Import]
		public ITheatreFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
