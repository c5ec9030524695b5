/*
 * Hosts the theatre item group results grid. MEF supplies the view model, kept as the data
 * context, and each selection change in resultDataGrid is forwarded to it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TheatreItemGroupManagementView")]
    public partial class TheatreItemGroupManagementView : UserControl
    {
        public TheatreItemGroupManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreItemGroupManagementViewModel ViewModel
        {
            get { return (ITheatreItemGroupManagementViewModel) this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model is cast to the search-results interface for theatre item group filter
            // and group DTOs to reach SetSelectedResults; that cast throws if the imported object
            // does not implement it.
            var duiSelectedItems = resultDataGrid.SelectedItems;
            ((ISearchResultsViewModel<TheatreItemGroupFilterDTO, TheatreItemGroupDTO>) this.ViewModel).SetSelectedResults(duiSelectedItems);
        }
    }
}
