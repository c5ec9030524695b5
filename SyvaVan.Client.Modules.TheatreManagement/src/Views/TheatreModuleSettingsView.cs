/*
 * A XAML user control that MEF exports as "TheatreModuleSettingsView". Its settings bindings read
 * from the view model that MEF imports.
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
	[Export("TheatreModuleSettingsView")]
	public partial class TheatreModuleSettingsView : UserControl
	{
		#region Constructor
		public TheatreModuleSettingsView()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Imports
		/// <summary>
		/// This is a write-only import: MEF assigns it after construction, and the setter makes it
		/// the DataContext that the XAML bindings depend on.
		/// </summary>
		[Import]
		public ITheatreModuleSettingsViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
