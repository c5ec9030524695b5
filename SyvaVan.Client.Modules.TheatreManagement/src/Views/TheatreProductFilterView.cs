/*
 * A XAML user control that MEF exports as "TheatreProductFilterView". Its bindings resolve against
 * the view model that MEF imports.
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
	[Export("TheatreProductFilterView")]
	public partial class TheatreProductFilterView : UserControl
	{
		#region Constructor
		public TheatreProductFilterView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// This is a write-only import set by MEF after construction. Storing the value as
		/// DataContext connects every binding in the control.
		/// </summary>
		[Import]
		public ITheatreProductFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
