/*
 * A XAML user control that MEF exports as "TheatreUserFilterView", which binds to the view model
 * that MEF imports.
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
	[Export("TheatreUserFilterView")]
	public partial class TheatreUserFilterView : UserControl
	{
		#region Constructor
		public TheatreUserFilterView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF assigns this after construction. Storing it in DataContext is what links the XAML
		/// bindings to the view model.
		/// </summary>
		[Import]
		public ITheatreUserFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
