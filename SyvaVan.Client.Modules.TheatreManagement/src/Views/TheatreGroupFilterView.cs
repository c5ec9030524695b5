/*
 * A XAML user control that MEF exports as "TheatreGroupFilterView". Its bindings resolve against
 * the view model that MEF imports into DataContext.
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
	[Export("TheatreGroupFilterView")]
	public partial class TheatreGroupFilterView : UserControl
	{
		#region Constructor
		public TheatreGroupFilterView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// This is a write-only import that MEF fills after construction. Setting DataContext here
		/// gives the filter controls their source.
		/// </summary>
		[Import]
		public ITheatreGroupFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
