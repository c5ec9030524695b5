/*
 * Hosts the module licence results grid. MEF supplies the view model, stored as the data context,
 * and each selection change in resultsGrid is forwarded to it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SiteLocationModuleManagementView")]
    public partial class SiteLocationModuleManagementView : UserControl
    {
        public SiteLocationModuleManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public ISiteLocationModuleManagementViewModel ViewModel
        {
            get { return (ISiteLocationModuleManagementViewModel) this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model is cast to the search-results interface for module licence filter and
            // licence DTOs to reach SetSelectedResults; that cast throws if the imported object
            // does not implement it.
            var duiSelectedItems = resultsGrid.SelectedItems;
            ((ISearchResultsViewModel<ModuleLicenceFilterDTO, ModuleLicenceDTO>) this.ViewModel).SetSelectedResults(duiSelectedItems);
        }
    }
}
