/*
 * A XAML user control that MEF exports as "TheatreGroupManagementView". MEF places the view model
 * in DataContext, and each time the results grid's selection changes, the whole selection is
 * pushed to that view model.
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
	[Export("TheatreGroupManagementView")]
	public partial class TheatreGroupManagementView : UserControl
	{
		#region Constructor
		public TheatreGroupManagementView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region Imports
		[Import]
		public ITheatreGroupManagementViewModel ViewModel
		{
			// Reads the view model back from DataContext. The result is null until MEF has set it,
			// and the cast fails if something else replaced DataContext.
			get
			{
				return (ITheatreGroupManagementViewModel)this.DataContext;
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
			// Passes the grid's full current selection rather than only the items added or removed
			// in e, so the view model sees every selected row after each change.
			IList selectedItems = resultsGrid.SelectedItems;
			ViewModel.SetSelectedResults(selectedItems);
		}
		#endregion
	}
}
