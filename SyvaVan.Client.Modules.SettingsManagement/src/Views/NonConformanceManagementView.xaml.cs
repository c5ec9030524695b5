/*
 * Management screen for non-conformance entries: MEF injects the view model as data context, and
 * the result grid's selection is forwarded to it on every change.
 */
using System.ComponentModel.Composition;
using System.Collections;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("NonConformanceManagementView")]
    public partial class NonConformanceManagementView : UserControl
    {
        public NonConformanceManagementView()
        {
            this.InitializeComponent();
        }

        #region View Model Injection

        [Import]
        public INonConformanceManagementViewModel ViewModel
        {
            // A data context of a different type makes this cast throw; before injection it
            // returns null.
            get { return (INonConformanceManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
        #endregion

        #region Result Selection

        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the grid's whole current selection rather than only the items added or
            // removed in the event arguments.
            IList list = this.resultDataGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(list);
        }
        #endregion
    }
}
