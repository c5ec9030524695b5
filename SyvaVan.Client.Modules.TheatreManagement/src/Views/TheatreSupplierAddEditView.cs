/*
 * A XAML user control that MEF exports as "TheatreSupplierAddEditView". Its bindings use the view
 * model that MEF imports, and its XAML wires a Checked handler to the method below.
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
	[Export("TheatreSupplierAddEditView")]
	public partial class TheatreSupplierAddEditView : UserControl
	{
		#region Constructor
		public TheatreSupplierAddEditView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// This is a write-only import: MEF assigns it after the constructor has run, and the
		/// setter stores it as DataContext so the bindings in this form resolve against it.
		/// </summary>
		[Import]
		public ITheatreSupplierAddEditViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		private void SelectAvailableSuppierOption_Checked(object sender, RoutedEventArgs e)
		{
		}
		#endregion
	}
}
