/*
 * A XAML user control that MEF exports as "TheatreReportGroupManagementView". MEF injects the view
 * model into DataContext, and each time the results grid's selection changes, the full selection
 * is forwarded to that view model.
 */
using System.Windows.Controls;
using System.Windows.Markup;

using Microsoft.Practices.Prism.Logging;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections;

namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
	[Export("TheatreReportGroupManagementView")]
	public partial class TheatreReportGroupManagementView : UserControl
	{
		#region Constructor
		public TheatreReportGroupManagementView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		[Import]
		public ITheatreReportGroupManagementViewModel ViewModel
		{
			// Casts DataContext back to the view model. It returns null before MEF has set it, and
			// the cast throws if DataContext holds another type.
			get
			{
				return (ITheatreReportGroupManagementViewModel)this.DataContext;
			}
			set
			{
				this.DataContext = value;
			}
		}
		#endregion
		#region Event Handlers
		private void resultsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Sends the grid's whole current selection on every change, not just the delta carried
			// in e, so the view model always holds the complete set of selected rows.
			IList selectedItems = resultsGrid.SelectedItems;
			ViewModel.SetSelectedResults(selectedItems);
		}
		#endregion
	}
}
