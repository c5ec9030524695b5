/*
 * A XAML user control that MEF exports as "TheatreReportGroupFilterView". It uses the view model
 * that MEF imports as its binding source.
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
	[Export("TheatreReportGroupFilterView")]
	public partial class TheatreReportGroupFilterView : UserControl
	{
		#region Constructor
		public TheatreReportGroupFilterView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		/// <summary>
		/// MEF assigns this after InitializeComponent has run. Storing it in DataContext is the
		/// only step that links the controls to the view model.
		/// </summary>
		[Import]
		public ITheatreReportGroupFilterViewModel ViewModel
		{
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
	}
}
