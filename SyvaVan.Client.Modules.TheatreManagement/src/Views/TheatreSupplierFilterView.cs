/*
 * A XAML user control that MEF exports as "TheatreSupplierFilterView". Its bindings resolve
 * against the view model that MEF imports.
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
	[Export("TheatreSupplierFilterView")]
	public partial class TheatreSupplierFilterView : UserControl
	{
		#region Constructor
		public TheatreSupplierFilterView()
		{
			this.InitializeComponent();
		}

		#endregion
		#region Imports
		/// <summary>
		/// MEF sets this after construction. Placing the value in DataContext gives every filter
		/// control in the XAML its binding source.
		/// </summary>
		[Import]
		public ITheatreSupplierFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
