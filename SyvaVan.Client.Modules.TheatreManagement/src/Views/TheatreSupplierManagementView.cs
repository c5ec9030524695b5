/*
 * A XAML user control that MEF exports as "TheatreSupplierManagementView". It binds to the view
 * model that MEF supplies through the import.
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
	[Export("TheatreSupplierManagementView")]
	public partial class TheatreSupplierManagementView : UserControl
	{
		#region Constructor
		public TheatreSupplierManagementView()
		{
			this.InitializeComponent();
		}
			
		#endregion
		#region Imports
		/// <summary>
		/// This is a write-only import filled by MEF after InitializeComponent has run. The
		/// bindings resolve only once this setter assigns DataContext.
		/// </summary>
		[Import]
		public ITheatreSupplierManagementViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
