/*
 * Management screen for triggered events: MEF injects the view model as data context, and every
 * selection change in the results grid forwards the selected rows to it.
 */
using System.ComponentModel.Composition;
using System.Collections;
using System.Windows.Controls;
using System.Windows;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TriggeredEventManagementView")]
    public partial class TriggeredEventManagementView : UserControl
    {
        public TriggeredEventManagementView()
        {
            this.InitializeComponent();
        }

        #region View Model Injection

        [Import]
        public ITriggeredEventManagementViewModel ViewModel
        {
            // Throws on a data context of another type and gives null until MEF has set the view
            // model.
            get { return (ITriggeredEventManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
        #endregion

        #region Result Selection

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sends the grid's full selection, so a multi-row selection reaches the view model.
            IList list = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(list);
        }
        #endregion
    }
}
