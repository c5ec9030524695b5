/*
 * Management screen for site locations: MEF injects the view model as data context, and the
 * results grid reports its selected rows to it whenever the selection changes.
 */
using System.ComponentModel.Composition;
using System.Collections;
using System.Windows.Controls;
using System.Windows;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SiteLocationManagementView")]

    public partial class SiteLocationManagementView : UserControl
    {
        public SiteLocationManagementView()
        {
            this.InitializeComponent();
        }
        #region ViewModelInjection

        [Import]
        public ISiteLocationManagementViewModel ViewModel
        {

            // Cast of the data context, which throws if another type was assigned and returns null
            // before injection.
            get { return (ISiteLocationManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Result Selection

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The whole current selection is sent, so deselecting every row passes an empty list.
            IList list = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(list);
        }
       #endregion

        private void RibbonButton_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
