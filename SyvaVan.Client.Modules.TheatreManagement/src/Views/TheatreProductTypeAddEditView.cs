/*
 * A XAML user control that MEF exports as "TheatreProductTypeAddEditView". Its bindings use the
 * view model that MEF imports.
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
	[Export("TheatreProductTypeAddEditView")]
	public partial class TheatreProductTypeAddEditView : UserControl
	{
		#region Constructor
		public TheatreProductTypeAddEditView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// This is a write-only import: MEF sets it after InitializeComponent has run, and placing
		/// it in DataContext gives the XAML bindings their source.
		/// </summary>
		[Import]
		public ITheatreProductTypeAddEditViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
