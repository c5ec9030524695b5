/*
 * A XAML user control that MEF exports as "TheatreProductTypeManagementView". Its bindings resolve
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
	[Export("TheatreProductTypeManagementView")]
	public partial class TheatreProductTypeManagementView : UserControl
	{
		#region Constructor
		public TheatreProductTypeManagementView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// This is a write-only import set by MEF after the constructor. The XAML bindings have no
		/// source until this assignment to DataContext.
		/// </summary>
		[Import]
		public ITheatreProductTypeManagementViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
