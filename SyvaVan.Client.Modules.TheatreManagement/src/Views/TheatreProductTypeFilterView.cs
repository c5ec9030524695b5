/*
 * A XAML user control that MEF exports as "TheatreProductTypeFilterView". It binds to the view
 * model that MEF imports.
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
	[Export("TheatreProductTypeFilterView")]
	public partial class TheatreProductTypeFilterView : UserControl
	{
		#region Constructor
		public TheatreProductTypeFilterView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF supplies this after construction. The setter makes it the DataContext that all of
		/// the filter controls' bindings inherit.
		/// </summary>
		[Import]
		public ITheatreProductTypeFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
